/*
 * Holds the saved settings of a snap zone; nothing here does the snapping itself. Each Change
 * method sets one field only, so the type, behaviour, ids and tags can disagree (an Object zone
 * still keeps an asset id), and whatever reads them decides which ones count. The tag set and the
 * signal connector are handed out as they are, so callers change them in place.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using WorldBuilder.Signals;

namespace WorldBuilder.Core.Components
{
    /// <summary>
    /// A zone that objects snap into: any object (Zone), objects of one asset (Asset) or one
    /// object (Object), the first two filtered by tags as the snap behaviour says. Its zone colour
    /// and hologram are how it shows; its object signal connector names the signals for the
    /// snapped object.
    /// </summary>
    public class SnapFieldData : DataComponentBase
    {
        #region Enums
        /// <summary>
        /// The explicit numbers fix each member's value, so reordering or inserting members doesn't
        /// change what an existing member stands for.
        /// </summary>
        public enum SnapFieldTypes
        {
            Zone = 0,
            Asset = 1,
            Object = 2
        }

        public enum SnapBehaviors
        {
            All = 0,
            TagsEqual = 1,
            TagsAny = 2,
            TagsContainedIn = 3
        }
        #endregion

        #region Fields
        [JsonProperty]
        private SnapFieldTypes m_SnapFieldType = SnapFieldTypes.Zone;

        [JsonProperty]
        private SnapBehaviors m_SnapBehavior = SnapBehaviors.All;

        /// <summary>
        /// Ids are kept as Guid.ToString() text, so a Guid given to ChangeAssetGuid or
        /// ChangeObjectGuid is saved in the same form as the Guid.Empty default.
        /// </summary>
        [JsonProperty]
        private string m_AssetGuid = Guid.Empty.ToString();

        [JsonProperty]
        private string m_ObjectGuid = Guid.Empty.ToString();

        /// <summary>
        /// A HashSet, so adding the same tag twice keeps one copy; there is no Change method for
        /// it, and edits go through Tags.
        /// </summary>
        [JsonProperty]
        private HashSet<string> m_Tags = new HashSet<string>();

        [JsonProperty]
        private Color m_Color = Color.white;

        [JsonProperty]
        private bool m_ShowHologram = true;

        [JsonProperty]
        private SignalConnector m_ObjectSignalConnector = new SignalConnector(0, SignalTypes.OBJECT);
        #endregion

        #region Properties
        public SnapFieldTypes SnapFieldType => m_SnapFieldType;
        public SnapBehaviors SnapBehavior => m_SnapBehavior;
        public string AssetGuid => m_AssetGuid;
        public string ObjectGuid => m_ObjectGuid;
        public HashSet<string> Tags => m_Tags;
        public Color Color => m_Color;
        public bool ShowHologram => m_ShowHologram;
        public SignalConnector ObjectSignalConnector => m_ObjectSignalConnector;
        #endregion

        #region Methods - Public
        /// <summary>
        /// Changing the type leaves the stored asset id, object id and tags as they were.
        /// </summary>
        public void ChangeSnapFieldType(SnapFieldTypes snapFieldType)
        {
            m_SnapFieldType = snapFieldType;
        }

        public void ChangeSnapBehavior(SnapBehaviors snapBehavior)
        {
            m_SnapBehavior = snapBehavior;
        }

        public void ChangeAssetGuid(Guid assetId)
        {
            m_AssetGuid = assetId.ToString();
        }

        public void ChangeObjectGuid(Guid objectId)
        {
            m_ObjectGuid = objectId.ToString();
        }

        public void ChangeZoneColor(Color color)
        {
            m_Color = color;
        }

        public void ChangeShowHologram(bool showHologram)
        {
            m_ShowHologram = showHologram;
        }
        #endregion
    }
}
