/*
 * Holds one boat's size, handling, visuals and camera views, plus the IDs of its active upgrades,
 * which are stored in the profile under the boat's ItemID. ApplyUpgrades turns that ID list into
 * the thrust and nitro multipliers and the AirControl and ReverseThrust flags that Boat reads.
 * Activating or deactivating an upgrade only changes the list and saves it, so ApplyUpgrades must
 * run afterwards for the values to change. GenerateRandomCameraView returns either a preset view
 * or a random chase offset.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace ProSpeed_Wavecraft.Elements
{
    public class BoatData
    {
        public float AcceleratorIndicatorValue;
        public float Agility;
        public bool AirControl;
        public float ArtificialDeviation;
        public float Height;
        public string EngineSound;
        public float EnvironmentMapAmount;
        public float ForceAcceleration;
        public float ForceDeacceleration;
        public float FresnelFactor;
        public float HandlingIndicatorValue;
        public Matrix InitialWorld;
        public uint ItemID;
        public float Length;
        public float MaxForce;
        public float MaxForceMultiplicator = 1.0f;
        public string ModelName;
        public string Name;
        public float NitroDurabilityMultiplicator = 1.0f;
        public float NitroEfficiencyMultiplicator = 1.0f;
        public bool ReverseThrust;
        public int SkinIndex;
        public uint[] SkinItemIDs;
        public string[] SkinNames;
        public float SpecularExponent;
        public float SpeedIndicatorValue;
        public bool StuntPack;
        public List<CameraView> Views;
        public float Weight;
        public float Width;

        /// <summary>
        /// After LoadActiveUpgradesFromProfile or a save, this is the same list object held in the
        /// profile, so changing it changes the profile's entry in memory.
        /// </summary>
        private List<uint> _activeUpgradeIDs = new List<uint>();

        #region Interaction Methods

        /// <summary>
        /// Neither saves nor recomputes the multipliers.
        /// </summary>
        public void DeactivateAllUpgrades()
        {
            _activeUpgradeIDs.Clear();
        }

        public int ActiveUpgradeCount
        {
            get
            {
                return _activeUpgradeIDs.Count;
            }
        }

        /// <summary>
        /// Resets the three multipliers to 1, then compounds one factor per active ID. With 31 and
        /// 32 active, MaxForceMultiplicator is 1.25 * 1.5 = 1.875. With 29 and 30 active,
        /// durability is 1 / 1.875 ≈ 0.533, which Boat uses to slow the nitro drain. Each flag is
        /// true when any of its four IDs is active.
        /// </summary>
        public void ApplyUpgrades()
        {
            MaxForceMultiplicator = 1.0f;
            NitroEfficiencyMultiplicator = 1.0f;
            NitroDurabilityMultiplicator = 1.0f;
            if (_activeUpgradeIDs.Contains(31))
            {
                MaxForceMultiplicator *= 1.25f;
            }
            if (_activeUpgradeIDs.Contains(32))
            {
                MaxForceMultiplicator *= 1.5f;
            }
            if (_activeUpgradeIDs.Contains(27))
            {
                NitroEfficiencyMultiplicator *= 1.025f;
            }
            if (_activeUpgradeIDs.Contains(28))
            {
                NitroEfficiencyMultiplicator *= 1.05f;
            }
            if (_activeUpgradeIDs.Contains(29))
            {
                NitroDurabilityMultiplicator /= 1.25f;
            }
            if (_activeUpgradeIDs.Contains(30))
            {
                NitroDurabilityMultiplicator /= 1.5f;
            }
            if (_activeUpgradeIDs.Contains(38))
            {
                MaxForceMultiplicator *= 1.25f;
            }
            if (_activeUpgradeIDs.Contains(39))
            {
                MaxForceMultiplicator *= 1.5f;
            }
            if (_activeUpgradeIDs.Contains(34))
            {
                NitroEfficiencyMultiplicator *= 1.025f;
            }
            if (_activeUpgradeIDs.Contains(35))
            {
                NitroEfficiencyMultiplicator *= 1.05f;
            }
            if (_activeUpgradeIDs.Contains(36))
            {
                NitroDurabilityMultiplicator /= 1.25f;
            }
            if (_activeUpgradeIDs.Contains(37))
            {
                NitroDurabilityMultiplicator /= 1.5f;
            }
            if (_activeUpgradeIDs.Contains(44))
            {
                MaxForceMultiplicator *= 1.25f;
            }
            if (_activeUpgradeIDs.Contains(45))
            {
                MaxForceMultiplicator *= 1.5f;
            }
            if (_activeUpgradeIDs.Contains(40))
            {
                NitroEfficiencyMultiplicator *= 1.025f;
            }
            if (_activeUpgradeIDs.Contains(41))
            {
                NitroEfficiencyMultiplicator *= 1.05f;
            }
            if (_activeUpgradeIDs.Contains(42))
            {
                NitroDurabilityMultiplicator /= 1.25f;
            }
            if (_activeUpgradeIDs.Contains(43))
            {
                NitroDurabilityMultiplicator /= 1.5f;
            }
            if (_activeUpgradeIDs.Contains(50))
            {
                MaxForceMultiplicator *= 1.25f;
            }
            if (_activeUpgradeIDs.Contains(51))
            {
                MaxForceMultiplicator *= 1.5f;
            }
            if (_activeUpgradeIDs.Contains(46))
            {
                NitroEfficiencyMultiplicator *= 1.025f;
            }
            if (_activeUpgradeIDs.Contains(47))
            {
                NitroEfficiencyMultiplicator *= 1.05f;
            }
            if (_activeUpgradeIDs.Contains(48))
            {
                NitroDurabilityMultiplicator /= 1.25f;
            }
            if (_activeUpgradeIDs.Contains(49))
            {
                NitroDurabilityMultiplicator /= 1.5f;
            }
            AirControl = _activeUpgradeIDs.Contains(52) || _activeUpgradeIDs.Contains(53) ||
                _activeUpgradeIDs.Contains(54) || _activeUpgradeIDs.Contains(55);
           ReverseThrust = _activeUpgradeIDs.Contains(56) || _activeUpgradeIDs.Contains(57) ||
                _activeUpgradeIDs.Contains(58) || _activeUpgradeIDs.Contains(59);
        }

        /// <summary>
        /// With no profile entry for this ItemID, the current list is kept.
        /// </summary>
        public void LoadActiveUpgradesFromProfile()
        {
            var locProfile = Profile.GetProfile();
            if (locProfile.BoatActiveModifiers.ContainsKey(ItemID))
            {
                _activeUpgradeIDs = locProfile.BoatActiveModifiers[ItemID];
            }
        }

        /// <summary>
        /// Ignores IDs that fail CanActivateUpgrade or are already active. The parent check is
        /// repeated before adding, and the list is saved whenever the first two checks pass.
        /// </summary>
        public void ActivateUpgrade(uint itemID)
        {
            if (!CanActivateUpgrade(itemID)) return;
            if (_activeUpgradeIDs.Contains(itemID)) return;
            var gameItem = Store.GetStore().GetGameItem(itemID);
            if (gameItem.HasValue && gameItem.Value.ParentID == ItemID)
            {
                _activeUpgradeIDs.Add(itemID);
            }
            SaveActiveUpgrades();
        }

        /// <summary>
        /// Saves even when the ID was not active.
        /// </summary>
        public void DeactivateUpgrade(uint itemID)
        {
            if (_activeUpgradeIDs.Contains(itemID))
            {
                _activeUpgradeIDs.Remove(itemID);
            }
            SaveActiveUpgrades();
        }

        /// <summary>
        /// Puts the list object itself into the profile under ItemID, then serializes the whole
        /// profile.
        /// </summary>
        private void SaveActiveUpgrades()
        {
            var locProfile = Profile.GetProfile();
            if (locProfile.BoatActiveModifiers.ContainsKey(ItemID))
            {
                locProfile.BoatActiveModifiers[ItemID] = _activeUpgradeIDs;
            }
            else
            {
                locProfile.BoatActiveModifiers.Add(ItemID, _activeUpgradeIDs);
            }
            locProfile.Serialize();
        }

        public bool IsUpgradeActive(uint itemID)
        {
            return (_activeUpgradeIDs.Contains(itemID));
        }

        /// <summary>
        /// IDs the store does not know are skipped, so the result can be shorter than
        /// ActiveUpgradeCount.
        /// </summary>
        public List<GameItem> GetAllActiveUpgrades()
        {
            var returnValue = new List<GameItem>();
            foreach (var upgradeID in _activeUpgradeIDs)
            {
                var gameItem = Store.GetStore().GetGameItem(upgradeID);
                if (gameItem.HasValue)
                {
                    returnValue.Add(gameItem.Value);
                }
            }
            return returnValue;
        }

        public bool HasFreeSlots()
        {
            var locProfile = Profile.GetProfile();
            return (_activeUpgradeIDs.Count < locProfile.UnlockedUpgradeSlots);
        }

        public bool CanActivateUpgrade(uint itemID)
        {
            var locProfile = Profile.GetProfile();
            var locStore = Store.GetStore();
            // Short-circuit order matters: GetGameItem(...).Value is read only after
            // DoesGameItemExist returns true.
            return (HasFreeSlots() && locProfile.IsItemUnlocked(itemID) && locStore.DoesGameItemExist(itemID) && locStore.GetGameItem(itemID).Value.ParentID == ItemID);
        }

        /// <summary>
        /// With one chance in five, returns a preset from Views, which must then be non-empty.
        /// Otherwise each offset axis is a random integer scaled by 25/1000, giving X and Z in
        /// [-25, 25) and Y in [0, 25). Offsets shorter than 5 are pushed out to length 5, so (1, 2,
        /// 2) becomes about (1.67, 3.33, 3.33).
        /// </summary>
        public CameraView GenerateRandomCameraView()
        {
            var locRandom = new Random();
            if(locRandom.Next(5) == 0)
            {
                return Views[locRandom.Next(Views.Count)];
            }
            var result = new CameraView
            {
                Fixed = false,
                CameraPositionOffset = new Vector3(locRandom.Next(-1000, 1000), locRandom.Next(0, 1000), locRandom.Next(-1000, 1000)) / 1000f * 25f,
                CameraLookAtOffset = Vector3.Zero,
                CameraDamping = 1000f,
                CameraMass = 50f,
                CameraStiffness = 1.0f
            };
            if (result.CameraPositionOffset.Length() < 5f)
            {
                result.CameraPositionOffset.Normalize();
                result.CameraPositionOffset *= 5f;
            }
            return result;
        }

        #endregion
    }
}
