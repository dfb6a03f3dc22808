/*
 * Declares an interface that has no members to implement.
 */
namespace WorldBuilder.Core.Commands
{
    public interface ICommandMapper
    {
    }
}
