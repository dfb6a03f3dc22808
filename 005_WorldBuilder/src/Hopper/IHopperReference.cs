/*
 * Declares no members; the reference provider finds its implementer in the scene.
 */
namespace WorldBuilder.Hopper
{
    public interface IHopperReference
    {
    }
}
