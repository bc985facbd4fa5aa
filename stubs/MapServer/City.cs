// The plain stand-in of the game's map and content server: the cities it knows and its
// translator (city search) answers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security;
using System.Text;
using System.Xml;

namespace MapServer
{
    /// <summary>
    /// One city's header: the id of the first node in its city element and its tags. Cities with a
    /// map come from data/911maps/3.4/ID/ID.xml; data/cityheaders/*.xml holds headers of cities
    /// without map files (such as one tagged playable=no).
    /// </summary>
    internal class City
    {
        public string Id;
        public List<KeyValuePair<string, string>> Tags = new List<KeyValuePair<string, string>>();
        public string MapFile;

        public string Tag(string k)
        {
            foreach (KeyValuePair<string, string> t in Tags)
                if (t.Key == k)
                    return t.Value;
            return null;
        }

        public bool Playable
        {
            get { return MapFile != null && Tag("playable") != "no"; }
        }

        /// <summary>name and every name:xx value.</summary>
        public IEnumerable<string> Names()
        {
            foreach (KeyValuePair<string, string> t in Tags)
                if (t.Key == "name" || t.Key.StartsWith("name:", StringComparison.Ordinal))
                    yield return t.Value;
        }

        public string ToXml()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<city><node id=\"").Append(SecurityElement.Escape(Id)).Append("\"/>");
            foreach (KeyValuePair<string, string> t in Tags)
                sb.Append("<tag k=\"").Append(SecurityElement.Escape(t.Key)).Append("\" v=\"").Append(SecurityElement.Escape(t.Value)).Append("\"/>");
            sb.Append("</city>");
            return sb.ToString();
        }

        /// <summary>The squared distance in degrees from the point to the nearest node of its map (MaxValue when none).</summary>
        public double DistanceTo(double lat, double lon)
        {
            double best = double.MaxValue;
            using (XmlReader reader = XmlReader.Create(MapFile))
                while (reader.ReadToFollowing("node"))
                    if (reader.GetAttribute("lat") != null)
                        best = Math.Min(best, Math.Pow(double.Parse(reader.GetAttribute("lat"), CultureInfo.InvariantCulture) - lat, 2)
                            + Math.Pow(double.Parse(reader.GetAttribute("lon"), CultureInfo.InvariantCulture) - lon, 2));
            return best;
        }

        public static List<City> LoadAll(string dataDir)
        {
            List<City> cities = new List<City>();
            HashSet<string> ids = new HashSet<string>();
            string maps = Path.Combine(dataDir, "911maps", Server.Version);
            if (Directory.Exists(maps))
            {
                foreach (string dir in Directory.GetDirectories(maps))
                {
                    string file = Path.Combine(dir, Path.GetFileName(dir) + ".xml");
                    if (!File.Exists(file))
                        continue;
                    City c = read(file);
                    if (c != null && ids.Add(c.Id))
                    {
                        c.MapFile = file;
                        cities.Add(c);
                    }
                }
            }
            string headers = Path.Combine(dataDir, "cityheaders");
            if (Directory.Exists(headers))
            {
                foreach (string file in Directory.GetFiles(headers, "*.xml"))
                {
                    City c = read(file);
                    if (c != null && ids.Add(c.Id))
                        cities.Add(c);
                }
            }
            cities.Sort((a, b) =>
            {
                long x, y;
                if (long.TryParse(a.Id, out x) && long.TryParse(b.Id, out y))
                    return x.CompareTo(y);
                return string.CompareOrdinal(a.Id, b.Id);
            });
            return cities;
        }

        private static City read(string file)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreWhitespace = true;
            using (XmlReader reader = XmlReader.Create(file, settings))
            {
                if (!reader.ReadToFollowing("city"))
                    return null;
                City c = new City();
                XmlReader inner = reader.ReadSubtree();
                while (inner.Read())
                {
                    if (inner.NodeType != XmlNodeType.Element)
                        continue;
                    if (inner.Name == "node" && c.Id == null)
                        c.Id = inner.GetAttribute("id");
                    else if (inner.Name == "tag")
                        c.Tags.Add(new KeyValuePair<string, string>(inner.GetAttribute("k"), inner.GetAttribute("v")));
                }
                return c.Id == null ? null : c;
            }
        }
    }

    /// <summary>
    /// The translator reply: the cities named so (any name tag, case-insensitive), else
    /// suggestions (error 1), else nothing found (error 0); error 2 when every city named so is
    /// unplayable. Towns (place=town) only when towns is set.
    /// </summary>
    internal static class Translator
    {
        private const string Declaration = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";

        public static string Answer(List<City> cities, string cityname, bool towns)
        {
            cities = cities.FindAll(c => towns || c.Tag("place") != "town");
            string wanted = cityname.Trim().ToLowerInvariant();
            if (wanted.Length == 0)
                return Declaration + "<osm><error>0</error></osm>";

            List<City> found = new List<City>();
            bool unplayable = false;
            foreach (City c in cities)
            {
                foreach (string n in c.Names())
                {
                    if (n.ToLowerInvariant() == wanted)
                    {
                        if (c.Playable)
                            found.Add(c);
                        else
                            unplayable = true;
                        break;
                    }
                }
            }
            if (found.Count > 0)
            {
                StringBuilder sb = new StringBuilder(Declaration + "<osm>");
                foreach (City c in found)
                    sb.Append(c.ToXml());
                return sb.Append("</osm>").ToString();
            }
            if (unplayable)
                return Declaration + "<osm><error>2</error></osm>";

            List<string> suggestions = new List<string>();
            foreach (City c in cities)
            {
                if (!c.Playable)
                    continue;
                foreach (string n in c.Names())
                {
                    string lower = n.ToLowerInvariant();
                    if ((lower.StartsWith(wanted, StringComparison.Ordinal) || distance(lower, wanted) <= 2) && !suggestions.Contains(n))
                        suggestions.Add(n);
                }
            }
            if (suggestions.Count == 0)
                return Declaration + "<osm><error>0</error></osm>";
            StringBuilder s = new StringBuilder(Declaration + "<osm><error>1</error>");
            foreach (string n in suggestions)
                s.Append("<sug name=\"").Append(SecurityElement.Escape(n)).Append("\"/>");
            return s.Append("</osm>").ToString();
        }

        /// <summary>Edit distance (insert, delete, replace).</summary>
        private static int distance(string a, string b)
        {
            int[] prev = new int[b.Length + 1];
            int[] cur = new int[b.Length + 1];
            for (int j = 0; j <= b.Length; j++)
                prev[j] = j;
            for (int i = 1; i <= a.Length; i++)
            {
                cur[0] = i;
                for (int j = 1; j <= b.Length; j++)
                {
                    int cost = a[i - 1] == b[j - 1] ? 0 : 1;
                    cur[j] = Math.Min(Math.Min(cur[j - 1] + 1, prev[j] + 1), prev[j - 1] + cost);
                }
                int[] t = prev; prev = cur; cur = t;
            }
            return prev[b.Length];
        }
    }
}
