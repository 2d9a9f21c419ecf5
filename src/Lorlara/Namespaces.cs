// Namespaces that some files import, though nothing in them is used yet.
namespace Lorlara.Rewards { }
namespace Lorlara.Tutorial { }
namespace Lorlara.UI.Meters { }
