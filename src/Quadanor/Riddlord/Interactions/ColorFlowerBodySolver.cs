/*
 * Runs the color flower body puzzle. Clicks toggle pieces into SelectedElements, and once two are
 * selected a coroutine waits half a second and deselects them. If one of the pair is the base and
 * the other has the expected type, the coroutine plays that piece's placement animation and
 * re-parents it under the base. The expected type starts as Sphere; after the count reaches 7 it
 * switches to Plane, and planes must come in their Order until the count reaches 8 and the puzzle
 * is solved. DeselectionCoroutineActive rejects clicks while a pair is being processed.
 */
using Quadanor.Core;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Riddlord.Interactions
{
    public class ColorFlowerBodySolver : Singleton<ColorFlowerBodySolver>
    {
        public bool IsSolved;
        public UnityEvent OnSolved;
        public Animation Animation;        
        public List<ColorFlowerBodyElement> Elements;
        public List<ColorFlowerBodyElement> SelectedElements;
        public bool DeselectionCoroutineActive;
        public ColorFlowerElementType ExpectedElementType = ColorFlowerElementType.Sphere;
        public int PlacedExpectedElements;
        public bool IsBaseSelected;
        public UnityEvent PlayPlaceSound;
        public UnityEvent PlayMoveSound;
        public UnityEvent PlayClickOnElementSound;
        public UnityEvent PlayClickOnBaseSound;

        public Transform OriginalParent;
        public ParticleSystem IsSolvedPartical;

        public void OnElementClick(ColorFlowerBodyElement element)
        {
            if(IsSolved){return;}
            if(DeselectionCoroutineActive){return;}

            // A second click on a selected piece toggles it off, so a pair can only form from two
            // different pieces.
            if(SelectedElements.Contains(element))
            {
                element.IsSelected = false;
                SelectedElements.Remove(element);
                if(element.Base)
                {
                    IsBaseSelected = false;
                }
            }
            else
            {
                element.IsSelected = true;
                SelectedElements.Add(element);
                if(element.Base)
                {
                    if (PlayClickOnBaseSound != null)
                    {
                        PlayClickOnBaseSound.Invoke();
                    }
                    IsBaseSelected = true;
                }
                else if (PlayClickOnElementSound != null)
                {
                    PlayClickOnElementSound.Invoke();
                }   
                
            }

            // The coroutine sets DeselectionCoroutineActive before its first wait, so further
            // clicks are rejected from this moment until it finishes.
            if(SelectedElements.Count == 2)
            {
                StartCoroutine(DeselectionCoroutine());
            }
        }

        IEnumerator DeselectionCoroutine()
        {
            DeselectionCoroutineActive = true;
            yield return new WaitForSeconds(0.5f);
            ColorFlowerBodyElement baseElement = null;
            //Deselecting all selectable
            foreach(ColorFlowerBodyElement selectedElement in SelectedElements)
            {
                if(selectedElement.Base)
                {
                    baseElement = selectedElement;
                }
                selectedElement.IsSelected = false;
            }
            //Checking base elements        
            foreach(ColorFlowerBodyElement element in SelectedElements)
            {
                // A placement needs a selected base plus a non-base piece of ExpectedElementType.
                // Two non-base pieces are simply deselected.
                if(IsBaseSelected && !element.Base && ExpectedElementType == element.Type)
                {
                    // When switching to planes the counter is set to 1, so the plane with Order 1
                    // is accepted first, then 2, and so on. A wrong Order leaves the loop without
                    // placing that piece.
                    if(ExpectedElementType == ColorFlowerElementType.Plane && PlacedExpectedElements != element.Order)
                    {
                        break;
                    }
                    PlacedExpectedElements++;
                    element.IsPlaced = true;
                    element.Collider.enabled = false;

                    Animation.clip = element.PlacementAnimation;
                    PlayAllSounds();
                    Animation.Play();
                    yield return new WaitForSeconds(element.PlacementAnimation.length);


                    // The world pose the animation ended on is captured and one frame passes. The
                    // piece is then re-parented under the base with worldPositionStays, and the
                    // same pose is written back.
                    Vector3 position = element.Transform.position;
                    Quaternion rotation = element.Transform.rotation;
                    yield return null;
                    element.Transform.SetParent(baseElement.Transform, true);
                    element.Transform.position = position;
                    element.Transform.rotation = rotation;
                }
            }

         
            // The count is 7 when the phase switches, after which planes restart at 1 and are
            // checked against Order. Reaching 8 therefore means the planes with Order 1 through 7
            // have been placed.
            if(ExpectedElementType == ColorFlowerElementType.Sphere && PlacedExpectedElements == 7)
            {
                ExpectedElementType = ColorFlowerElementType.Plane;
                PlacedExpectedElements = 1;
            }
            else if(ExpectedElementType == ColorFlowerElementType.Plane && PlacedExpectedElements == 8)
            {
                Debug.Log("Color flower solved");
                IsSolved = true;
                if(OnSolved != null)
                {
                    OnSolved.Invoke();
                    if(IsSolvedPartical != null)
                    {
                        IsSolvedPartical.Play();
                    }
                }
            }
            // The selection and the base flag are reset whatever the outcome, and clicks are then
            // accepted again.
            SelectedElements.Clear();
            IsBaseSelected = false;
            DeselectionCoroutineActive = false;
        }

        public void SetOriginalParent()
        {
            foreach(ColorFlowerBodyElement el in Elements)
            {
                el.Transform.SetParent(OriginalParent, true);
            }
        }

        public void DisableElementsColliders()
        {
            foreach(ColorFlowerBodyElement el in Elements)
            {
                // Removes the Collider components outright rather than disabling them.
                Destroy(el.GetComponent<Collider>());
            }
        }

        void PlayAllSounds()
        {
            if (PlayMoveSound != null)
            {
                PlayMoveSound.Invoke();
            }

            if (PlayPlaceSound != null)
            {
                PlayPlaceSound.Invoke();
            }
        }
    }
}
