// Stand-in for Telerik UI for WPF: RadGridView as a WPF DataGrid whose Columns are GridViewColumns (a
// GridViewDataColumn shows its DataMemberBinding; auto-generated columns are GridViewDataColumns too), with
// distinct-value column filters applied to the grid's Items and RowValidating raised when a row edit is committed.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls
{
	public class RadGridView : DataGrid
	{
		public RadGridView()
		{
			CanUserAddRows = false;
			Columns.CollectionChanged += OnColumnsChanged;
			base.Columns.CollectionChanged += OnGridColumnsChanged;
		}

		/// <summary>The grid's columns, auto-generated ones too; they are shown through the DataGrid's own column list.</summary>
		public new GridViewColumnCollection Columns { get; } = new GridViewColumnCollection();

		/// <summary>Raised when an edited row is committed; IsValid = false keeps the row in edit.</summary>
		public event EventHandler<GridViewRowValidatingEventArgs> RowValidating;

		private void OnColumnsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Reset)
				foreach (DataGridColumn column in base.Columns.OfType<GridViewColumn>().ToList())
					base.Columns.Remove(column);
			if (e.OldItems != null)
				foreach (DataGridColumn column in e.OldItems)
					base.Columns.Remove(column);
			if (e.NewItems != null)
				foreach (DataGridColumn column in e.NewItems)
					if (!base.Columns.Contains(column))
						base.Columns.Add(column);
		}

		/// <summary>An auto-generated column is a GridViewDataColumn of its property.</summary>
		protected override void OnAutoGeneratingColumn(DataGridAutoGeneratingColumnEventArgs e)
		{
			e.Column = new GridViewDataColumn { DataMemberBinding = new Binding(e.PropertyName), IsReadOnly = e.Column.IsReadOnly };
			base.OnAutoGeneratingColumn(e);
		}

		/// <summary>Columns the DataGrid adds (auto-generated) or removes are added to or removed from Columns.</summary>
		private void OnGridColumnsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.OldItems != null)
				foreach (GridViewColumn column in e.OldItems.OfType<GridViewColumn>().ToList())
					Columns.Remove(column);
			if (e.NewItems != null)
				foreach (GridViewColumn column in e.NewItems.OfType<GridViewColumn>().Where(c => !Columns.Contains(c)).ToList())
					Columns.Add(column);
		}

		/// <summary>Shows only the items that pass every column's filter.</summary>
		internal void ApplyColumnFilters()
		{
			Items.Filter = item => Columns.All(c => ((ColumnFilterDescriptor)c.ColumnFilterDescriptor).PassesFilter(item));
		}

		protected override void OnRowEditEnding(DataGridRowEditEndingEventArgs e)
		{
			base.OnRowEditEnding(e);
			if (e.EditAction != DataGridEditAction.Commit || RowValidating == null)
				return;
			var args = new GridViewRowValidatingEventArgs(e.Row);
			RowValidating(this, args);
			if (!args.IsValid)
				e.Cancel = true;
		}
	}

	public class GridViewColumnCollection : ObservableCollection<GridViewColumn> { }

	/// <summary>Column showing CellTemplate; its value for an item is read along SortMemberPath.</summary>
	public class GridViewColumn : DataGridTemplateColumn
	{
		public GridViewColumn()
		{
			ColumnFilterDescriptor = new ColumnFilterDescriptor(this);
		}

		public bool IsVisible
		{
			get { return Visibility == Visibility.Visible; }
			set { Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
		}

		public IColumnFilterDescriptor ColumnFilterDescriptor { get; }

		internal RadGridView Grid => DataGridOwner as RadGridView;

		/// <summary>The item's value along SortMemberPath (property names joined by dots).</summary>
		public object GetValueForItem(object item)
		{
			foreach (string name in (SortMemberPath ?? "").Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
				item = item?.GetType().GetProperty(name)?.GetValue(item);
			return item;
		}
	}

	/// <summary>Column showing (and editing as text) its DataMemberBinding unless a CellTemplate is given.</summary>
	public class GridViewDataColumn : GridViewColumn
	{
		private Binding m_dataMemberBinding;

		public Binding DataMemberBinding
		{
			get { return m_dataMemberBinding; }
			set
			{
				m_dataMemberBinding = value;
				SortMemberPath = value?.Path?.Path;
				if (Header == null)
					Header = SortMemberPath;
			}
		}

		protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
		{
			if (CellTemplate != null || DataMemberBinding == null)
				return base.GenerateElement(cell, dataItem);
			var text = new TextBlock { Margin = new Thickness(2, 0, 2, 0) };
			text.SetBinding(TextBlock.TextProperty, DataMemberBinding);
			return text;
		}

		protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
		{
			if (CellEditingTemplate != null || CellTemplate != null || DataMemberBinding == null)
				return base.GenerateEditingElement(cell, dataItem);
			var box = new TextBox();
			box.SetBinding(TextBox.TextProperty, DataMemberBinding);
			return box;
		}
	}
}

namespace Telerik.Windows.Controls.GridView
{
	public interface IColumnFilterDescriptor
	{
		DistinctValuesFilterDescriptor DistinctFilter { get; }
	}

	/// <summary>A column's filter: the item passes when the column's value is one of DistinctFilter's values.</summary>
	public class ColumnFilterDescriptor : IColumnFilterDescriptor
	{
		private readonly GridViewColumn m_column;

		internal ColumnFilterDescriptor(GridViewColumn column)
		{
			m_column = column;
			DistinctFilter = new DistinctValuesFilterDescriptor(() => m_column.Grid?.ApplyColumnFilters());
		}

		public DistinctValuesFilterDescriptor DistinctFilter { get; }

		internal bool PassesFilter(object item) => DistinctFilter.PassesFilter(m_column.GetValueForItem(item));
	}

	public class GridViewRowValidatingEventArgs : EventArgs
	{
		public GridViewRowValidatingEventArgs(DataGridRow row)
		{
			Row = row;
		}

		public DataGridRow Row { get; }
		public bool IsValid { get; set; } = true;
	}

	public class GridViewElementExportingEventArgs : EventArgs { }

	public class GridViewElementExportingToDocumentEventArgs : EventArgs { }
}
