/*
 * Applies a location's saved sun color, intensity and X/Y angles to the required Light on this
 * object.
 */
using UnityEngine;

namespace WorldBuilder.Core
{
    [RequireComponent(typeof(Light))]
    public class SunComponent : MonoBehaviour
    {
        private Light m_Light;

        private void Awake()
        {
            m_Light = GetComponent<Light>();
        }

        public void ApplyLocationSunData(SunData sunData)
        {
            if (sunData == null)
            {
                return;
            }

            // m_Light is set only in Awake, so calls made before then are ignored.
            if (m_Light == null)
            {
                return;
            }
            
            m_Light.color = sunData.Color;
            m_Light.intensity = sunData.Intensity;

            var rotation = new Vector3(sunData.XAngle, sunData.YAngle, 0);
            this.transform.rotation = Quaternion.Euler(rotation);
        }
    }
}
