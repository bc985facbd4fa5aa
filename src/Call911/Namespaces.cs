// Namespaces that files import but that hold no type of their own.
namespace Call911.GuiExtension { }
namespace Call911.KeyHinting { }
namespace Call911.News { }
namespace Call911.Globals { }
namespace Call911.Generators { }
namespace Call911.Utils { }
