/*
 * Declares no members; WorldEditor implements it for the reference provider.
 */
namespace WorldBuilder.Editor
{
    public interface IWorldEditor
    {
    }
}
