using System.IO;
using UnityEngine.Networking;

/// <summary>
/// Writes the received bytes straight to the file instead of keeping them in memory.
/// </summary>
public class ToFileDownloadHandler : DownloadHandlerScript
{
    private FileStream fileStream;

    public ToFileDownloadHandler(byte[] buffer, string filePath) : base(buffer)
    {
        fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write);
    }

    protected override bool ReceiveData(byte[] data, int dataLength)
    {
        fileStream.Write(data, 0, dataLength);
        return true;
    }

    protected override void CompleteContent()
    {
        fileStream.Close();
    }
}
