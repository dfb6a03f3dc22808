/// <summary>
/// Sets the cursor to Normal or Clicking; CursorController stores the mode.
/// </summary>
public interface ICursorController
{
    enum Modes
    {
        Normal,
        Clicking,
    }

    void SetCursor(Modes mode);
}
