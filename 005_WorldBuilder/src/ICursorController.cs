public interface ICursorController
{
}
