// Stand-in for the UMA asset's avatar data and recipe: race, DNA and slots with their overlays.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UMA
{
    /// <summary>An avatar's recipe and generator.</summary>
    public class UMAData : MonoBehaviour
    {
        public UMARecipe umaRecipe = new UMARecipe();
        public UMAGeneratorBase umaGenerator;

        /// <summary>What an avatar is built from: race, DNA and slots.</summary>
        [Serializable]
        public class UMARecipe
        {
            private readonly List<object> m_dna = new List<object>();

            public RaceData raceData;
            public SlotData[] slotDataList = new SlotData[0];

            /// <summary>Sets the race.</summary>
            public void SetRace(RaceData raceData)
            {
                this.raceData = raceData;
            }

            /// <summary>Adds the DNA, replacing any DNA of the same type.</summary>
            public void AddDna(UMADnaHumanoid dna)
            {
                m_dna.RemoveAll(d => d.GetType() == dna.GetType());
                m_dna.Add(dna);
            }

            /// <summary>The recipe's DNA of type T, or null.</summary>
            public T GetDna<T>() where T : class
            {
                foreach (object dna in m_dna)
                {
                    if (dna is T) return (T)dna;
                }
                return null;
            }
        }
    }

    /// <summary>A mesh part of the avatar with the overlays drawn on it.</summary>
    [Serializable]
    public class SlotData
    {
        private List<OverlayData> m_overlays = new List<OverlayData>();

        public SlotData(SlotDataAsset asset)
        {
            this.asset = asset;
        }

        public SlotDataAsset asset;

        /// <summary>Sets the overlays drawn on the slot.</summary>
        public void SetOverlayList(List<OverlayData> overlayList)
        {
            m_overlays = overlayList;
        }

        /// <summary>The overlays drawn on the slot.</summary>
        public List<OverlayData> GetOverlayList()
        {
            return m_overlays;
        }

        /// <summary>The slot asset's name.</summary>
        public override string ToString()
        {
            return asset != null ? asset.name : "null";
        }
    }

    /// <summary>A texture layer drawn on a slot, with its colour.</summary>
    [Serializable]
    public class OverlayData
    {
        public OverlayData(OverlayDataAsset asset)
        {
            this.asset = asset;
        }

        public OverlayDataAsset asset;
        public OverlayColorData colorData = new OverlayColorData();

        /// <summary>The overlay asset's name.</summary>
        public override string ToString()
        {
            return asset != null ? asset.name : "null";
        }
    }

    /// <summary>An overlay's colour.</summary>
    [Serializable]
    public class OverlayColorData
    {
        public Color color = Color.white;
    }

    /// <summary>A slot asset (named by its object name).</summary>
    public class SlotDataAsset : ScriptableObject { }

    /// <summary>An overlay asset (named by its object name).</summary>
    public class OverlayDataAsset : ScriptableObject { }

    /// <summary>A race asset (named by its object name).</summary>
    public class RaceData : ScriptableObject { }
}
