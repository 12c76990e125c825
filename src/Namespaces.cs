// Namespaces that some files import with `using` but that hold none of the types they use.
namespace SPACE { }
namespace SPACE.Networking { }
namespace SpaceAPI.Database { }
