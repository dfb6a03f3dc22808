/*
 * Declares no members; MouseHandler implements it, and the reference provider returns it.
 */
namespace WorldBuilder.Editor
{
    public interface IMouseHandler
    {
    }
}
