// Stand-in for Telerik UI for WPF (Telerik.Windows.Data): RadObservableCollection over ObservableCollection and the
// distinct-values filter a grid column keeps.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Telerik.Windows.Data
{
	public class RadObservableCollection<T> : ObservableCollection<T>
	{
		public RadObservableCollection() { }

		public RadObservableCollection(IEnumerable<T> collection) : base(collection) { }

		/// <summary>Adds the items and tells the listeners once.</summary>
		public void AddRange(IEnumerable<T> items)
		{
			foreach (T item in items)
				Items.Add(item);
			OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Count"));
			OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Item[]"));
			OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}
	}

	/// <summary>Values a column's cells may have to be shown; empty: no filter.</summary>
	public class DistinctValuesFilterDescriptor
	{
		private readonly List<object> m_distinctValues = new List<object>();
		private readonly Action m_changed;

		internal DistinctValuesFilterDescriptor(Action changed)
		{
			m_changed = changed;
		}

		public void AddDistinctValue(object value)
		{
			m_distinctValues.Add(value);
			m_changed();
		}

		public bool RemoveDistinctValue(object value)
		{
			bool removed = m_distinctValues.Remove(value);
			m_changed();
			return removed;
		}

		internal bool PassesFilter(object value) => m_distinctValues.Count == 0 || m_distinctValues.Contains(value);
	}
}
