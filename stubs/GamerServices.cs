// Stand-in for Microsoft.Xna.Framework.GamerServices, the Xbox sign-in services that MonoGame does not have.
// The game calls none of them: this only declares the namespace that MovingBlock.cs imports.
namespace Microsoft.Xna.Framework.GamerServices
{
}
