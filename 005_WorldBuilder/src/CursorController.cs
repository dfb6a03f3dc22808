using UnityEngine;

/// <summary>
/// Keeps the mouse cursor's mode, which drags and pans switch while they last.
/// </summary>
public class CursorController : MonoBehaviour, ICursorController
{
    #region Properties
    public ICursorController.Modes Mode { get; private set; }
    #endregion

    #region Methods - Public
    public void SetCursor(ICursorController.Modes mode)
    {
        Mode = mode;
    }
    #endregion
}
