/*
 * Stand-ins for XNA namespaces that MonoGame does not have. The game's files name them in using
 * directives but use no type from them.
 */
namespace Microsoft.Xna.Framework.Storage { }
namespace Microsoft.Xna.Framework.Net { }
