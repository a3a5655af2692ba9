/*
 * Coordinates the zodiac rune puzzle. Start gives each rune a target snap angle 30 degrees apart,
 * shuffles the runes into base positions, and tracks twelve base slots whose flags rotate with
 * CircularRotationSnapping.Turn. Runes report placement through AddRuneToList and
 * RemoveRuneFromList, and CheckAllOnPlace declares the puzzle solved when no rune is left unplaced
 * and every placed rune sits correctly. A random cap variant picks matching materials, sprite,
 * description and the rune that keeps its tap events after solving; it is saved per profile in
 * PlayerPrefs once picked up. OnExitAreasreset undoes and reshuffles an unfinished attempt.
 */
using Quadanor.Core;
using Quadanor.Core.App;
using Quadanor.Core.ConditionReaction;
using Quadanor.Core.Localization;
using Quadanor.Core.User;
using Quadanor.Riddlord.Inventory.Items;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Riddlord.Interactions
{
    public class ZodiacPuzzleController : Singleton<ZodiacPuzzleController>
    {
        public UnityEvent OnSolved;
        public UnityEvent OnPowerOn;
        public UnityEvent OnPowerOff;
        public float BaseSnapAngle;
        /// <summary>
        /// Holds the runes not yet placed. shuffle rebuilds this list from StartRunes in random
        /// order, and CheckAllOnPlace treats an empty list as all runes placed.
        /// </summary>
        public List<RuneController> Runes = new List<RuneController>(); //RuneControllers
        public bool AllOnPlace ;
        /// <summary>
        /// Holds the CorrectAngle of each StartRunes entry in its original order, truncated to
        /// whole degrees. PrepareForShuffle fills it once, and every shuffle reuses it.
        /// </summary>
        public List<float> angles = new List<float>();
        public List<RuneController> PlaceRunes = new List<RuneController>(); //stand runes
        public List<RuneController> StartRunes = new List<RuneController>();//All runes in the scene
        /// <summary>
        /// Holds one flag per base slot, true when the slot is occupied; ShiftOccupiedSlots rotates
        /// its contents. OccupiedSlotsOutOfBase holds the indices of slots currently marked free.
        /// </summary>
        public List<bool> OccupiedSlotsOnBase = new List<bool>();
        public List<int> OccupiedSlotsOutOfBase = new List<int>();
        public int Count;
        public HashSet<RuneController> RunesInAction = new HashSet<RuneController>();
        public Dictionary<float, RuneController> RuneOnPlace;
        private float SnapAngle;
        public Material[] CapsMat;
        public Sprite[] _spritesForCaps;
        public RuneController[] LogicalRunes; // where runes will placed by logig description
        public MeshRenderer CapsBehindPhoto;
        public MeshRenderer CapsInInventory;
        public GameObject CapsOnPuzzle;
        public MeshRenderer PromtOnPicture;       
        [SerializeField] public Item CapItem;
        /// <summary>
        /// The cap variant index is shared by CapsMat, _spritesForCaps, LogicalRunes and
        /// CapDescriptions, so each of those arrays needs at least as many entries as CapsMat.
        /// </summary>
        public int randIndex;
        public GameObject ZoneInteractableCollider;
        public ReactionCollection ReactionsOfCapPickUP;
        public int[] CapDescriptions;
        public ScriptableLocalization ItemLoc2;
        public bool CapIsPicUP;
        /// <summary>
        /// PlayerPrefs keys built in OnEnable from the current user ID, so the saved cap choice
        /// belongs to one profile.
        /// </summary>
        string _saveCap;
        string _isCapPickUp;
        ShowPopUpReaction _popUp;

      
        private void InitializeOccupiedSlots()
        {
            // Appends twelve flags, all marked occupied. Start calls it before subscribing to
            // Turn, so the first shift sees a filled list.
            for (int i = 0; i < 12; i++)
            {
                OccupiedSlotsOnBase.Add(true);
            }
        }

        private void OnEnable()
        {
            _saveCap = ProfilesManager.GetCurrentUser().UserID + "Cap";
            _isCapPickUp = ProfilesManager.GetCurrentUser().UserID + "PicUPCap";
            
        }
       
        public bool IsBaseSlotEmpty(int index)
        {
            return !OccupiedSlotsOnBase[index];
        }

        public bool IsNonBaseSlotEmpty(int index)
        {
            return !OccupiedSlotsOutOfBase.Contains(index);
        }

        public void ChangeSlotValue(int index)
        {
            // Flips one slot and keeps OccupiedSlotsOutOfBase in step: a slot that becomes free is
            // appended, and one that becomes occupied again is removed. AddRuneToList and
            // RemoveRuneFromList both call this, so placing and then removing a rune flips the
            // same slot back.
            OccupiedSlotsOnBase[index] = !OccupiedSlotsOnBase[index];
            if (!OccupiedSlotsOnBase[index])
            {
                OccupiedSlotsOutOfBase.Add(index);
            }
            else
            {
                OccupiedSlotsOutOfBase.Remove(index);
            }
        }

        public void ShiftOccupiedSlots(int direction)
        {
            // Only -1 means backwards; any other value shifts forward.
            if (direction == -1)
            {
                ShiftOccupiedSlotsBackwards();
            }
            else
            {
                ShiftOccupiedSlotsForward();
            }
        }

        public void ShiftOccupiedSlotsForward()
        {
            // Rotates right by one: [a, b, c] becomes [c, a, b].
            bool temp = OccupiedSlotsOnBase[OccupiedSlotsOnBase.Count - 1];
            OccupiedSlotsOnBase.RemoveAt(OccupiedSlotsOnBase.Count - 1);
            OccupiedSlotsOnBase.Insert(0, temp);
        }

        public void ShiftOccupiedSlotsBackwards()
        {
            // Rotates left by one: [a, b, c] becomes [b, c, a].
            bool temp = OccupiedSlotsOnBase[0];
            OccupiedSlotsOnBase.RemoveAt(0);
            OccupiedSlotsOnBase.Insert(OccupiedSlotsOnBase.Count, temp);
        }

        public void CheckAngels()
        {
            BaseSnapAngle = ZodiacBaseRotation.Instance.SnapAngle;
            foreach (var rune in Runes) //change on All rune from list
            {

                rune.CheckState(BaseSnapAngle);
            }
        }      

     
        void Start()
        {
            // shuffle reads angles by index, so PrepareForShuffle must run first.
            PrepareForShuffle();
            shuffle();
            CheckAngels();
            TurnOffRuneColliders();
            InitializeOccupiedSlots();

            // OnDestroy removes this handler, so the static event does not keep calling a
            // destroyed controller.
            CircularRotationSnapping.Turn+=ShiftOccupiedSlots;
            
        }

        private void OnDestroy()
        {
            CircularRotationSnapping.Turn -= ShiftOccupiedSlots;
        }

        public void PrepareForShuffle()
        {
            SnapAngle = CircularRotationSnapping.Instance.SnapAngle;
            SnapAngle = ZodiacBaseRotation.Instance.SnapAngle;
            // Rune 0 gets the base's snap angle rounded up, and each later rune gets 30 degrees
            // less. The value wraps by adding 360 once it reaches 0 or below. Starting from 30,
            // the angles are 30, 0, 330, 300.
            for (int i = 0; i < StartRunes.Count; i++)
            {
                if (i != 0)
                {
                    if (SnapAngle <= 0)
                    {
                        SnapAngle = 360 + SnapAngle;
                    }
                    SnapAngle = SnapAngle - 30;

                }
                StartRunes[i].RightSnapAngle = Mathf.Ceil(SnapAngle);
                angles.Add((int)StartRunes[i].CorrectAngle);
            }
           }
      
        public void Reset()
        {
            foreach (var R in Runes)
            {
                R.Reset();
            }
            ZoneInteractableCollider.SetActive(false);
        }

        public void shuffle() //mix the angles
        {
            Runes = new List<RuneController>();
            for (int i = 0; i < StartRunes.Count; i++)
            {
                Runes.Add(StartRunes[i]);
            }
            // Fisher-Yates shuffle. The int overload of Random.Range excludes its upper bound, so
            // index i swaps with a random index from i to the end.
            for (int i = 0; i < Runes.Count; i++)
            {
                RuneController temp = Runes[i];
                int randomIndex = UnityEngine.Random.Range(i, Runes.Count);
                Runes[i] = Runes[randomIndex];
                Runes[randomIndex] = temp;
            }
            // Each shuffled rune takes its list index as its base position and the angle stored at
            // that index, so angles needs at least as many entries as StartRunes.
            for (int i = 0; i < Runes.Count; i++)
            {
                Runes[i].positionOnBase = i;              
                Runes[i].CurrentAngleOnBase= angles[i];
                Runes[i].shuffle();
            }
            RuneOnPlace = new Dictionary<float, RuneController>();
            PlaceRunes = new List<RuneController>();
            Count = RuneOnPlace.Count;           
        }

        public void AddRuneToList(RuneController rune)
        {            
            Runes.Remove(rune);
            PlaceRunes.Add(rune);
            // Removing an existing entry first lets a rune replace another with the same
            // CorrectAngle; Dictionary.Add would throw on the duplicate key.
            if (RuneOnPlace.ContainsKey(rune.CorrectAngle)) RuneOnPlace.Remove(rune.CorrectAngle);
            RuneOnPlace.Add(rune.CorrectAngle, rune);
            ChangeSlotValue(rune.SlotIndex);
        }

        public void PlaySoundPowerOn()
        {
            if (OnPowerOn != null)
            {
                OnPowerOn.Invoke();
            }
        }

        public void PlaySoundPowerOff()
        {
            if (OnPowerOff != null)
            {
                OnPowerOff.Invoke();
            }
        }

        public void RemoveRuneFromList(RuneController rune)
        {            
            Runes.Add(rune);
            PlaceRunes.Remove(rune);
            if (RuneOnPlace.ContainsKey(rune.CorrectAngle)) RuneOnPlace.Remove(rune.CorrectAngle);
            ChangeSlotValue(rune.SlotIndex);
        }

        public void CheckAllOnPlace()
        {
            // Continues only when the unplaced list is empty. A single misplaced rune leaves
            // AllOnPlace false.
            if (Runes.Count > 0) return;
            Debug.Log("All Placed");
            foreach (RuneController r in PlaceRunes)
            {
                if (!r.IsOnCorrectPosition)
                {
                    AllOnPlace = false;
                    return;
                }
            }
            AllOnPlace = true;
            Debug.Log("All on Right Places");
            // AllRunesOnPlase disables every rune collider and re-enables only
            // LogicalRunes[randIndex]. The coroutine then destroys the other colliders one per
            // frame.
            AllRunesOnPlase();

            // For highlinht runes
            StartCoroutine(RemoveUnnecessaryCapsCollidersAndHighlightSolve());

            if (OnSolved != null)
            {
                OnSolved.Invoke();
            }


        }
        IEnumerator RemoveUnnecessaryCapsCollidersAndHighlightSolve()
        {

            // GetComponentInParent also checks the cap's parent itself and finds the nearest
            // RuneController at or above it. That rune is removed from StartRunes for good, so its
            // collider survives and later StartRunes loops skip it.
            RuneController capParentToNotRemoveCollider = CapsOnPuzzle.transform.parent.GetComponentInParent<RuneController>();
            StartRunes.Remove(capParentToNotRemoveCollider);
            foreach (var rune in StartRunes)
            {
                // One collider is destroyed per frame. After a one-second pause, every rune still
                // in StartRunes has its emission disabled, which leaves out the rune removed
                // above.
                Destroy(rune.myCollider);
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForSeconds(1f);
            HighlightNecessaryRune();
        }

        private void HighlightNecessaryRune()
        {
            foreach (var rune in StartRunes)
            {
                rune.DisableEmission();
            }
        }
        public void OnExitAreasreset()
        {

            // A solved puzzle is left as it is. With no runes placed, only the colliders are
            // switched off. Otherwise the whole attempt is undone below.
            if (AllOnPlace | PlaceRunes.Count ==0)
            {
                if (PlaceRunes.Count == 0)
                {
                    TurnOffRuneColliders();
                }
                return;
            }
            TurnOffRuneColliders();
            if (PlaceRunes.Count != 0)
            {
                foreach (var R in PlaceRunes)
                {
                    R.transform.SetParent(ZodiacBaseRotation.Instance.transform);
                    if (RuneOnPlace.ContainsKey(R.CorrectAngle)) RuneOnPlace.Remove(R.CorrectAngle);
                    R.Reset();
                }
                // shuffle rebuilds Runes from StartRunes, so clearing every list here loses no
                // rune.
                Runes.Clear();
                PlaceRunes.Clear();
                RuneOnPlace.Clear();
                ZodiacBaseRotation.Instance.ResetRotation(0.1f);
                SnapAngle = ZodiacBaseRotation.Instance.SnapAngle;
                shuffle();
                CheckAngels();
                if (CapsOnPuzzle.activeInHierarchy)
                {
                    CapsOnPuzzle.SetActive(false);
                }
            }
            
        }     

        public void CheckPermisionToMoveByAngle()
        {
            // With no rune placed yet, colliders keep their current state. Otherwise the colliders
            // of placed and unplaced runes are all enabled.
            if (RuneOnPlace.Count == 0) return;
            foreach (var r in RuneOnPlace.Values)
            {
                r.myCollider.enabled = true;              
            }
            foreach (var R in Runes)
            {
                R.myCollider.enabled = true;
            }
        }

        public void RandomazeForZodiacPuzzle(int _index)
        {
            // Out-of-range indices such as -1 fall back to variant 0. The same index then selects
            // the material, prompt frame, inventory sprite and logical rune.
            if(_index < 0 || _index >= CapsMat.Length)
            {
                _index = 0;
            }
            CapsBehindPhoto.material = CapsMat[_index];
            CapsInInventory.material = CapsMat[_index];
            CapsOnPuzzle.GetComponent<MeshRenderer>().material = CapsMat[_index];
            PromtOnPicture.material.SetFloat("_Frame", _index);
            CapItem.inventorySprite = _spritesForCaps[_index];
            CapsOnPuzzle.transform.parent = LogicalRunes[_index].myCollider.transform;
            CapsOnPuzzle.transform.localPosition = new Vector3(0.0f, -0.05f, 0.0f);
            foreach(var R in LogicalRunes)
            {
                // TapsEvents is switched off on every logical rune here. AllRunesOnPlase
                // re-enables it only on LogicalRunes[randIndex] once the puzzle is solved.
                R.myCollider.gameObject.GetComponent<Riddlord.EventSystems.TapsEvents>().enabled = false;
            }

            SetDescriptionOfCapInPopUP(_index);
        }

        public void SetDescriptionOfCapInPopUP(int _index)
        {
            foreach(Reaction reaction in ReactionsOfCapPickUP.reactions)
            {
                // Compares exact runtime types, so a subclass of ShowPopUpReaction is not matched.
                // Only the first match is updated.
                if (reaction.GetType() == typeof(ShowPopUpReaction))
                {
                    Debug.Log("Find right Reaction");
                    var popUpReaction = reaction as ShowPopUpReaction;
                    popUpReaction.Description = ItemLoc2.GetText(CapDescriptions[_index]);
                    Debug.Log("Name of Cap   " + ItemLoc2.GetText(CapDescriptions[_index]));
                    popUpReaction.IDLanguageDescription = CapDescriptions[_index];
                    popUpReaction.Icon = _spritesForCaps[_index];
                    break;
                }
            }

        }

        public int GetNumberOfVariants()
        {
            if(CapsMat.Length == 0 || CapsMat.Length < 0)
            {
                Debug.Log(" You miss materials for Zodiac Puzzle");
                return -1;
            }
            // The int overload of Random.Range excludes the maximum, so with 4 materials the
            // result is 0 to 3.
            return UnityEngine.Random.Range(0, CapsMat.Length);
        }

        public void ActivateCapOnPuzzle()
        {
            CapsOnPuzzle.SetActive(true);
        }

        public void SetEmmisionForCap()
        {
            CapsOnPuzzle.GetComponent<MeshRenderer>().material.EnableKeyword("_EMISSION");
        }

        void AllRunesOnPlase()
        {
            foreach (var R in StartRunes)
            {
                R.myCollider.enabled = false;
                Destroy(R.myCollider.gameObject.GetComponent<LinearDrag>());
            }
           
            LogicalRunes[randIndex].myCollider.enabled = true;
            LogicalRunes[randIndex].myCollider.gameObject.GetComponent<Riddlord.EventSystems.TapsEvents>().enabled = true;

        }

        public void SetStateforRuneColliders(bool state)
        {
            foreach (var item in StartRunes)
            {
                // Skips runes whose collider was destroyed, because Unity's == treats destroyed
                // objects as null. This matters after the solve coroutine has destroyed colliders.
                if (item != null && item.myCollider != null)
                {
                    item.myCollider.enabled = state;
                }
            }
        }

        public void TurnOnRuneColliders()
        {
            SetStateforRuneColliders(true);
        }

        public void TurnOffRuneColliders()
        {
            SetStateforRuneColliders(false);
        }

        public void InitCapForZodiac()
        {
            // A random variant is drawn first. LoadRadomeFromPref then replaces it with the saved
            // one if this profile already picked up the cap, and only after that is the variant
            // applied.
            randIndex = GetNumberOfVariants();
            LoadRadomeFromPref();
            RandomazeForZodiacPuzzle(randIndex);
        }

        public void SaveRandomeToPref()
        {
            
            // Stores the variant and a picked-up flag under the per-profile keys, so later
            // sessions reload the same variant.
            PlayerPrefs.SetInt(_saveCap, randIndex);
            Debug.Log("Save Randome For zodiac   "+ randIndex);
            CapIsPicUP = true;
            PlayerPrefs.SetInt(_isCapPickUp, 1);
        }


        public void LoadRadomeFromPref()
        {
            // The -1 default marks a profile that never saved. A saved flag with a missing index
            // falls back to variant 0.
            int savedPickUp = PlayerPrefs.GetInt(_isCapPickUp, -1);
            if(savedPickUp != -1)
            {
                CapIsPicUP = true;
                randIndex = PlayerPrefs.GetInt(_saveCap, -1);
                if (randIndex == -1) { randIndex = 0; Debug.LogError("Can't load randome index for zodiac from Player Pref"); }
            }
       

        }
    }
}
