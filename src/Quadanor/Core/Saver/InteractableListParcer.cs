/*
 * Supplies Interactables to ProjectInteractableListCreator and registers itself there in Awake.
 * When transforms is filled, it caches the Interactable found on each listed transform. When
 * transforms is empty, GetComponent searches the loaded scenes every time it is called.
 */
using Quadanor.Core.ConditionReaction;
using System.Collections.Generic;
using UnityEngine;
namespace Quadanor.Core.Saver
{
	public class InteractableListParcer : MonoBehaviour
    {
		public Transform[] transforms;
		List<Interactable> interractables;
		private void Awake()
		{
			//если список не пуст, то заполнить новыми объектами
			if (transforms.Length > 0)
			{
				interractables = new List<Interactable>();
				//Проверить массив на пустые значения
				for (int i = 0; i < transforms.Length; i++)
				{
					// Null slots, and transforms without an Interactable, are skipped.
					if (transforms[i] != null)
					{
						Interactable _intr = transforms[i].GetComponent<Interactable>();
						if (_intr != null)
						{
							interractables.Add(_intr);
						}
					}
				}
			}
			ProjectInteractableListCreator.GetInstance().ListParcers.Add(this);
		}
		private void Update()
		{	
		}
		public List<Interactable> GetComponent()
		{
			List<Interactable> cmp;
			if (transforms.Length > 0)
			{
				cmp = interractables;
			}
			else
			{
				// FindObjectsOfType returns only active objects, so inactive Interactables are not
				// found on this path.
				cmp = new List<Interactable>(FindObjectsOfType<Interactable>());
			}
			return cmp;
		}
		public void CreateList()
		{
			// Lists this object's Transform followed by those of its active children at any depth.
			transforms = this.GetComponentsInChildren<Transform>();
		}
	}
}
