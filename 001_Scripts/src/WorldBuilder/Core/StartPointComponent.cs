/*
 * Keeps the location's start pose in step with a scene marker. SetStartPoint places the marker
 * from saved data. While the marker is selected, a coroutine copies its position and rotation into
 * the current location's StartPointData every frame, and one final copy is made when selection
 * ends.
 */
using System.Collections;
using UnityEngine;

namespace WorldBuilder.Core
{
    public abstract class SpecialSceneObject : MonoBehaviour
    {
        public abstract void StartSelection();
        public abstract void EndSelection();
    }

    public class StartPointComponent : SpecialSceneObject
    {
        private Coroutine m_SelectionCoroutine;
        
        public void SetStartPoint(StartPointData startPointData)
        {
            this.transform.position = startPointData.Position;
            this.transform.rotation = Quaternion.Euler(startPointData.Rotation);
        }

        public override void StartSelection()
        {
            // The guard keeps a second StartSelection call from starting a duplicate loop.
            if (m_SelectionCoroutine == null)
            {
                m_SelectionCoroutine = StartCoroutine(SelectedCoroutine());
            }
        }

        public override void EndSelection()
        {
            if (m_SelectionCoroutine != null)
            {
                StopCoroutine(m_SelectionCoroutine);
                m_SelectionCoroutine = null;
            }
            
            // Runs even when no loop was active, so any move made after the last loop tick is
            // still stored.
            Save();
        }

        private void Save()
        {
            LocationManager.CurrentLocation.LocationData.StartPointData.Position = transform.position;
            // eulerAngles returns 0 to 360 degrees, so a rotation loaded as -30 is saved back as
            // 330, which Quaternion.Euler treats as the same angle.
            LocationManager.CurrentLocation.LocationData.StartPointData.Rotation = transform.rotation.eulerAngles;
        }

        private IEnumerator SelectedCoroutine()
        {
            while (true)
            {
                Save();
                yield return null;
            }
        }
    }
}
