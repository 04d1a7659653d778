using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BelteNor.Tools
{
	/// <summary>
	/// Keeps one view per model, cloned from a template that sits in the list's container. The
	/// template is hidden and never used as an item. Clones are placed after it in the container,
	/// in the order of sort when one is given (otherwise in the order added).
	/// </summary>
	public class ListView<TModel, TView> where TView : Component
	{
		private readonly TView template;
		private readonly Action<TModel, TView> bind;
		private readonly Func<TModel, TView, bool> same;
		private readonly Comparison<TView> sort;
		private readonly List<TView> items = new List<TView>();

		public ListView(TView template, Action<TModel, TView> bind)
			: this(template, bind, null, null)
		{
		}

		/// <param name="same">Tells whether a view shows the given model; Update and Apply need it
		/// to find a model's view.</param>
		/// <param name="sort">Order of the views in the container.</param>
		public ListView(TView template, Action<TModel, TView> bind, Func<TModel, TView, bool> same, Comparison<TView> sort)
		{
			this.template = template;
			this.bind = bind;
			this.same = same;
			this.sort = sort;

			template.gameObject.SetActive(false);
		}

		public IEnumerable<TView> Items
		{
			get { return items; }
		}

		public void Clear()
		{
			foreach (var view in items)
			{
				if (view != null)
				{
					Object.Destroy(view.gameObject);
				}
			}

			items.Clear();
		}

		/// <param name="updateView">Reorders the container after adding.</param>
		public void Add(TModel model, bool updateView)
		{
			var view = Object.Instantiate(template, template.transform.parent, false);
			// Activated before binding, so the clone's own Awake/OnEnable have run when the model
			// arrives.
			view.gameObject.SetActive(true);
			items.Add(view);
			bind(model, view);

			if (updateView)
			{
				UpdateView();
			}
		}

		public void Add(IEnumerable<TModel> models, bool updateView)
		{
			foreach (var model in models)
			{
				Add(model, false);
			}

			if (updateView)
			{
				UpdateView();
			}
		}

		/// <summary>
		/// Binds the model again to the view that shows it. Returns false when no view shows it
		/// (or no same function was given), and the caller may then Add it.
		/// </summary>
		public bool Update(TModel model)
		{
			var view = Find(model);
			if (view == null)
			{
				return false;
			}

			bind(model, view);
			UpdateView();
			return true;
		}

		/// <summary>
		/// Makes the list show exactly these models: known ones are rebound, new ones added, views
		/// of models no longer present removed. Without a same function the list is rebuilt.
		/// </summary>
		public void Apply(IEnumerable<TModel> models, bool updateView)
		{
			if (same == null)
			{
				Clear();
				Add(models, updateView);
				return;
			}

			var kept = new HashSet<TView>();
			foreach (var model in models)
			{
				var view = Find(model);
				if (view != null)
				{
					bind(model, view);
					kept.Add(view);
				}
				else
				{
					Add(model, false);
					kept.Add(items[items.Count - 1]);
				}
			}

			foreach (var view in items.ToArray())
			{
				if (!kept.Contains(view))
				{
					RemoveItem(view);
				}
			}

			if (updateView)
			{
				UpdateView();
			}
		}

		public void RemoveItem(TView view)
		{
			if (items.Remove(view) && view != null)
			{
				Object.Destroy(view.gameObject);
			}
		}

		private TView Find(TModel model)
		{
			if (same == null)
			{
				return null;
			}

			foreach (var view in items)
			{
				if (same(model, view))
				{
					return view;
				}
			}

			return null;
		}

		private void UpdateView()
		{
			if (sort != null)
			{
				items.Sort(sort);
			}

			// Moving each view to the end in list order leaves the container in that order.
			foreach (var view in items)
			{
				view.transform.SetAsLastSibling();
			}
		}
	}
}
