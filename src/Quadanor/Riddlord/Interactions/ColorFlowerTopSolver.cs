/*
 * Runs the color flower top puzzle. It holds at most one selected loose piece and places that
 * piece when a slot is clicked. The puzzle counts as solved once every piece in Elements reports
 * IsPlaced. Pieces call OnElementClick when clicked and CheckPuzzle after their move finishes.
 */
using Quadanor.Core;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Riddlord.Interactions
{
    public class ColorFlowerTopSolver : Singleton<ColorFlowerTopSolver>
    {
        public bool IsSolved;
        public UnityEvent OnSolved;
        public List<ColorFlowerTopElement> Elements;       
        public UnityEvent PlayMoveSound;
        public UnityEvent PlayPlaceSound;
        public UnityEvent PlayOnClickSound;

        [SerializeField]
        private ColorFlowerTopElement m_selectedElement;
        public ColorFlowerTopElement SelectedElement
        {
            get
            {                
                return m_selectedElement;
            }

            // Assigning a different piece deselects the old one and selects the new one. Assigning
            // the current piece again deselects it and clears the selection, so a second click on
            // the same piece toggles it off.
            set
            {
                if(m_selectedElement != value)
                {
                    if(m_selectedElement != null)
                    {
                        m_selectedElement.IsSelected = false;
                    }

                    m_selectedElement = value;
                    
                    if(m_selectedElement != null)
                    {
                        m_selectedElement.IsSelected = true;
                    }
                }
                else
                {
                    m_selectedElement.IsSelected = false;
                    m_selectedElement = null;
                }
            }
        }

        public void OnElementClick(ColorFlowerTopElement element)
        {
            if(IsSolved){return;}
            if(PlayOnClickSound != null)
            {
                PlayOnClickSound.Invoke();
            }

            SelectedElement = element;
        }

        /// <summary>
        /// Without a selected piece, a slot click does nothing. Otherwise the sounds play, the
        /// piece starts moving, and the selection is cleared, which also disables the slot collider
        /// again.
        /// </summary>
        public void OnPlacedElementClick(GameObject placedGameObject)
        {            
            if(IsSolved){return;}

            if (SelectedElement != null)
            {
                PlayAllSounds();


                SelectedElement.Place();
                SelectedElement = null;
            }
        }

        public void CheckPuzzle()
        {
            if(IsSolved){return;}

            // With an empty Elements list the loop passes at once and the puzzle counts as solved.
            foreach(ColorFlowerTopElement el in Elements)
            {
                if(!el.IsPlaced){return;}
            }

            IsSolved = true;
            if(OnSolved != null)
            {
                OnSolved.Invoke();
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
