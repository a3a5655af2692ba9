using Quadanor.Core.ConditionReaction;
using System.Collections.Generic;
namespace Quadanor.Core.Saver
{
	//Сборщик списка объектов всего проекта

	//Есть объект Interractable Лист на сцене, если сохранен, то для всех объектов в его листе

	public class ProjectInteractableListCreator
	{
		/// <summary>
		/// Lazily created; DeleteObject drops it so the next scene starts empty.
		/// </summary>
		static ProjectInteractableListCreator instance;
		public List<InteractableListParcer> ListParcers = new List<InteractableListParcer>();
		List<Interactable> allInteractable;
		public static ProjectInteractableListCreator GetInstance()
		{
			if (instance == null)
			{
				instance = new ProjectInteractableListCreator();
			}
			return instance;
		}

		public Interactable[] GetAllInteractable()
		{
			// Rebuilt on each call from every registered parser; the same object may appear twice.
			allInteractable = new List<Interactable>();
			//собрать все листы сцены
			for (int i = 0; i < ListParcers.Count; i++)
			{
				List<Interactable> interractables = ListParcers[i].GetComponent();
				//добавить из них все объекты в один
				allInteractable.AddRange(interractables);
			}
			return allInteractable.ToArray();
		}
		public void DeleteObject()
		{
			// Drops the instance along with its registered parsers.
			instance = null;
		}
	}
}
