using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WorldBuilder.Shared
{
    /// <summary>
    /// Its Start yields one frame and does nothing else.
    /// </summary>
    public class WorldLoader : MonoBehaviour
    {
        // Start is called before the first frame update
        IEnumerator Start()
        {
           yield return null;
        }
    }
}
