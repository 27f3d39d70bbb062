/*
 * Builds an editor for the rows of one table in the client's data set, where each row is a header
 * line whose text is limited to a chosen length. CreateContent first lays out a header grid of
 * column captions, then builds an item template in code that repeats those column widths for each
 * row and binds each cell to the row's column through an indexer path. The allowed length is
 * stored in every row's length column and exposed as HeaderLength, which the width combo box
 * changes. Table event handlers then shorten header texts that no longer fit, halving the limit
 * for bold rows, and refresh the total character count.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Modules.Core;

namespace QUABEVIK
{
	/// <summary>
	/// Interaction logic for HDHeaderControl.xaml
	/// </summary>
	public partial class HDHeaderControl : UserControl, INotifyPropertyChanged
	{
		/// <summary>
		/// Fixed pixel width of every enabled column except the header text column, which takes the
		/// remaining space.
		/// </summary>
		protected const double PARAMCOLWIDTH = 40.0;
		/// <summary>
		/// Logical column names passed to DataSetHelper.GetColumnName in the constructor to find
		/// this table's actual content, bold and width columns.
		/// </summary>
		protected const string HEADERCOLNAME = "content";
		protected const string HEADERBOLDNAME = "bold";
		protected const string HEADERWIDTHNAME = "width";
		/// <summary>
		/// Fixed width of the header text box in each row.
		/// </summary>
		protected const double HEADERWIDTH = 350.0;
		protected POSClient client;
		protected string tableName;
		protected string headerCol;
		protected string boldCol;
		protected string lengthCol;

		/// <summary>
		/// Lengths offered by the width combo box, whose DataContext is this control.
		/// </summary>
		private List<int> _possibleLengths = new List<int> { 40, 56 };

		public List<int> PossibleLengths
		{
			get { return _possibleLengths; }
			set { _possibleLengths = value; }
		}

		/// <summary>
		/// The length limit for header text, read from the first row's length column. Without a
		/// client or table name it is 40. With no rows it falls back to the header column's
		/// "length" column info, which also defaults to 40.
		/// </summary>
		public int HeaderLength
		{
			get
			{
				if (this.client == null || string.IsNullOrEmpty(this.tableName))
				{
					return 40;
				}
				else
				{
					if (client.dataSet.Tables[this.tableName].Rows.Count == 0)
					{
						return (int)DataSetHelper.GetColumnInfo(this.client.dataSet, this.tableName, this.headerCol, "length", 40);
					}
					return (int)this.client.dataSet.Tables[this.tableName].Rows[0][this.lengthCol];
				}
			}
			set
			{
				// Returning early on an equal value keeps repeated combo box selections from
				// rewriting every row.
				if (HeaderLength == value)
				{
					return;
				}
				if (this.client == null || string.IsNullOrEmpty(this.tableName))
				{
					return;
				}
				// The length is stored on every row so that the first row, which the getter reads,
				// and all the others agree.
				foreach (DataRow row in this.client.dataSet.Tables[this.tableName].Rows)
				{
					row[this.lengthCol] = value;
					if (row.Table.Columns.Contains(this.boldCol))
					{
						// Reassigning the bold value raises the column change events again, so the
						// bold branch of HeaderControl_ColumnChanged trims bold rows to half of
						// the new length. Example: going from 56 to 40 first trims text to 40,
						// then trims bold rows to 20.
						row[this.boldCol] = row[this.boldCol];
					}
				}
				// Notifies bindings on HeaderLength, such as the combo box, of the new value.
				OnPropertyChanged("HeaderLength");
			}
		}

		public HDHeaderControl(POSClient client, string tableName)
		{
			// The column names must be resolved before CreateContent, since every builder and
			// handler reads them.
			InitializeComponent();
			this.WidthComboBox.DataContext = this;
			this.client = client;
			this.tableName = tableName;
			this.headerCol = DataSetHelper.GetColumnName(tableName, HEADERCOLNAME);
			this.boldCol = DataSetHelper.GetColumnName(tableName, HEADERBOLDNAME);
			this.lengthCol = DataSetHelper.GetColumnName(tableName, HEADERWIDTHNAME);
			CreateContent();
		}
		/// <summary>
		/// CreateColumns must run before CreateRows, because the row template copies the header
		/// grid's column widths.
		/// </summary>
		protected virtual void CreateContent()
		{
			CreateColumns();
			CreateRows();
			DataTable dataTable = this.client.dataSet.Tables[tableName];

			dataTable.RowChanged += HeaderControl_RowChanged;
			if (dataTable.Columns.Contains(boldCol))
			{
				// Reassigning each bold value runs the new ColumnChanged handler and the
				// RowChanged handler on the rows already loaded, trimming over-long text and
				// setting the total.
				dataTable.ColumnChanged += this.HeaderControl_ColumnChanged;
				foreach (DataRow dataRow in dataTable.Rows)
				{
					dataRow[dataTable.Columns[boldCol]] = dataRow[dataTable.Columns[boldCol]];
				}
			}
			else
			{
				foreach (DataRow dataRow in dataTable.Rows)
				{
					// No ColumnChanged handler is attached here, so reassigning the length only
					// raises RowChanged. The direct call after the loop sets the total even when
					// the table has no rows.
					dataRow[dataTable.Columns[lengthCol]] = dataRow[dataTable.Columns[lengthCol]];
				}
				this.HeaderControl_RowChanged(this, null);
			}
		}
		/// <summary>
		/// Trims header text in place when a row becomes bold (to half of HeaderLength) or when its
		/// length changes (to HeaderLength). Example: with HeaderLength 56, a 40-character text in
		/// a row set to bold becomes its first 28 characters.
		/// </summary>
		private void HeaderControl_ColumnChanged(object sender, DataColumnChangeEventArgs e)
		{
			if (e.Column.ColumnName == this.boldCol && (bool)e.Row[e.Column])
			{
				string text = e.Row[this.headerCol].ToString();
				if (text.Length > this.HeaderLength / 2)
				{
					e.Row[this.headerCol] = text.Substring(0, this.HeaderLength / 2);
					return;
				}
			}
			else if (e.Column.ColumnName == this.lengthCol)
			{
				string text = e.Row[this.headerCol].ToString();
				if (text.Length > this.HeaderLength)
				{
					e.Row[this.headerCol] = text.Substring(0, this.HeaderLength);
				}
			}
		}

		/// <summary>
		/// Recomputes the total header text length over all rows on every row change. The event
		/// arguments are not used, which is why CreateContent can call it with null.
		/// </summary>
		private void HeaderControl_RowChanged(object sender, DataRowChangeEventArgs e)
		{
			int length = 0;
			foreach (DataRow row in client.dataSet.Tables[tableName].Rows)
			{
				var val = row[this.headerCol];
				// A DBNull value converts to an empty string, so it adds 0.
				length += val != null ? val.ToString().Length : 0;
			}
			this.tbAllLength.Text = length.ToString();
			OnPropertyChanged("HeaderLength");
		}
		/// <summary>
		/// Builds an indexer path such as "[name]", which resolves against the DataRowView items of
		/// the table's DefaultView.
		/// </summary>
		private string GetBindingPath(string column)
		{
			return string.Format("[{0}]", column);
		}

		/// <summary>
		/// Read-only box in column 0 of each row, showing the header text's value through
		/// StringToLengthConverter. It is left out of tab order so Tab moves between editable
		/// cells.
		/// </summary>
		private FrameworkElementFactory GetCharCounter()
		{
			FrameworkElementFactory resultFactory = new FrameworkElementFactory(typeof(TextBox));
			resultFactory.SetValue(TextBoxBase.IsReadOnlyProperty, true);
			resultFactory.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
			resultFactory.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Stretch);
			resultFactory.SetValue(TextBox.TextAlignmentProperty, TextAlignment.Right);
			resultFactory.SetValue(MarginProperty, new Thickness(8, 4, 8, 4));
			resultFactory.SetValue(Grid.ColumnProperty, 0);
			resultFactory.SetValue(TextBox.IsTabStopProperty, false);
			var binding = new Binding(GetBindingPath(this.headerCol));
			binding.Mode = BindingMode.OneWay;
			binding.Converter = new StringToLengthConverter();
			resultFactory.SetBinding(TextBox.TextProperty, binding);
			return resultFactory;
		}

		/// <summary>
		/// Editable header text box whose MaxLength comes from the bold column through
		/// BoldToVariableLengthConverter when that column exists, and otherwise straight from the
		/// row's length column.
		/// </summary>
		private FrameworkElementFactory GetHeaderContent(int columnNo)
		{
			FrameworkElementFactory resultFactory = new FrameworkElementFactory(typeof(TextBox));
			resultFactory.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
			resultFactory.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Stretch);
			resultFactory.SetValue(MarginProperty, new Thickness(8, 4, 8, 4));
			resultFactory.SetValue(Grid.ColumnProperty, columnNo);
			resultFactory.SetValue(TextBox.WidthProperty, HEADERWIDTH);
			Binding textBinding;
			if (this.client.dataSet.Tables[this.tableName].Columns.Contains(this.boldCol))
			{
				var boldBinding = new Binding(GetBindingPath(this.boldCol));
				boldBinding.Mode = BindingMode.OneWay;
				boldBinding.Converter = new BoldToVariableLengthConverter(() => this.HeaderLength);
				resultFactory.SetBinding(TextBox.MaxLengthProperty, boldBinding);
			}
			else
			{
				var lengthBinding = new Binding(GetBindingPath(this.lengthCol));
				lengthBinding.Mode = BindingMode.OneWay;
				resultFactory.SetBinding(TextBox.MaxLengthProperty, lengthBinding);
			}
			textBinding = GUIHelper.CreateBinding(this.client, headerCol, GetBindingPath(headerCol));
			// Writing the source on each keystroke raises the table events, so the total count
			// updates while typing.
			textBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
			resultFactory.SetBinding(TextBox.TextProperty, textBinding);
			return resultFactory;
		}

		private FrameworkElementFactory GetColumnCanvasFEF(int columnNo)
		{
			FrameworkElementFactory resultFactory = new FrameworkElementFactory(typeof(Canvas));
			resultFactory.SetValue(StyleProperty, Resources["ColumnBackground"]);
			resultFactory.SetValue(Grid.ColumnProperty, columnNo);
			return resultFactory;
		}

		/// <summary>
		/// Unlike GetColumnCanvasFEF, which feeds the row template, this builds a live canvas for
		/// the header grid itself.
		/// </summary>
		private Canvas GetColumnCanvas(int columnNo)
		{
			var canvas = new Canvas();
			canvas.SetValue(StyleProperty, Resources["ColumnBackground"]);
			canvas.SetValue(Grid.ColumnProperty, columnNo);
			return canvas;
		}

		private void CreateRows()
		{
			FrameworkElementFactory resultFactory = new FrameworkElementFactory(typeof(Grid));
			resultFactory.SetValue(HeightProperty, 35.0);
			ColumnDefinitionCollection collection = this.headerGrid.ColumnDefinitions;

			for (int i = 0; i < collection.Count; ++i)
			{
				FrameworkElementFactory columnDefinition = new FrameworkElementFactory(typeof(ColumnDefinition));
				columnDefinition.SetValue(ColumnDefinition.WidthProperty, collection[i].Width);
				resultFactory.AppendChild(columnDefinition);
				// Odd columns get a background canvas, striping every other column in both the
				// header and the rows.
				if (i % 2 == 1)
				{
					resultFactory.AppendChild(GetColumnCanvasFEF(i));
					// Inserting at index 0 places the canvas first among the children, so it draws
					// beneath the captions added by CreateColumns.
					this.headerGrid.Children.Insert(0, GetColumnCanvas(i));
				}
			}
			resultFactory.AppendChild(GetCharCounter());
			AddLineProperties(resultFactory);

			this.itemControl.ItemTemplate = new DataTemplate()
			{
				VisualTree = resultFactory
			};
			this.itemControl.ItemsSource = this.client.dataSet.Tables[this.tableName].DefaultView;
		}

		private void AddLineProperties(FrameworkElementFactory grid)
		{
			DataTable table = this.client.dataSet.Tables[this.tableName];
			// Disabled columns have no header column, so row cells count only the enabled ones.
			int columnNo = 0;
			// Walks the columns in the same order and with the same skip rule as CreateColumns, so
			// each cell matches its header column.
			for (int i = 0; i < table.Columns.Count; ++i)
			{
				DataColumn column = table.Columns[i];
				if ((bool)DataSetHelper.GetColumnInfo(column.Table.DataSet, column.Table.TableName, column.ColumnName, "isDisabled", false))
				{
					continue;
				}
				if (!column.ColumnName.Equals(this.headerCol))
				{
					grid.AppendChild(GetLineProperty(column, ++columnNo));
				}
				else
				{
					grid.AppendChild(GetHeaderContent(++columnNo));
				}
			}
		}

		/// <summary>
		/// Boolean columns become check boxes and every other type becomes a text box, both writing
		/// back on each change.
		/// </summary>
		private FrameworkElementFactory GetLineProperty(DataColumn column, int columnNo)
		{
			FrameworkElementFactory resultFactory = null;
			Binding binding = GUIHelper.CreateBinding(this.client, column.ColumnName, GetBindingPath(column.ColumnName));
			binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
			if (column.DataType.Equals(typeof(bool)))
			{
				resultFactory = new FrameworkElementFactory(typeof(CheckBox));
				resultFactory.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
				resultFactory.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
				resultFactory.SetBinding(CheckBox.IsCheckedProperty, binding);
			}
			else
			{
				resultFactory = new FrameworkElementFactory(typeof(TextBox));
				resultFactory.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
				resultFactory.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
				resultFactory.SetBinding(TextBox.TextProperty, binding);
			}
			resultFactory.SetValue(Grid.ColumnProperty, columnNo);
			return resultFactory;
		}

		private void CreateColumns()
		{
			foreach (DataColumn column in client.dataSet.Tables[tableName].Columns)
			{
				if ((bool)DataSetHelper.GetColumnInfo(column.Table.DataSet, column.Table.TableName, column.ColumnName, "isDisabled", false))
				{
					continue;
				}
				this.headerGrid.ColumnDefinitions.Add(CreateColumnDefinition(column));
				this.headerGrid.Children.Add(AddHeaderValue(column, this.headerGrid.ColumnDefinitions.Count - 1));
			}
		}

		private UIElement AddHeaderValue(DataColumn column, int columnNo)
		{
			// If a "displayImg" name is set and the embedded resource "UI.Core.Images." plus that
			// name exists in the assembly of HeaderControl, the caption is that image. Otherwise
			// it falls back to the column header text.
			string str = (string)DataSetHelper.GetColumnInfo(column.Table.DataSet, column.Table.TableName, column.ColumnName, "displayImg", string.Empty);
			if (!string.IsNullOrEmpty(str))
			{
				using (Stream stream = typeof(HeaderControl).Assembly.GetManifestResourceStream("UI.Core.Images." + str))
				{
					if (stream != null)
					{
						Image img = new Image();
						BitmapImage source = new BitmapImage();
						source.BeginInit();
						source.StreamSource = stream;
						// Decoded at EndInit, before the stream is disposed.
						source.CacheOption = BitmapCacheOption.OnLoad;
						source.EndInit();
						img.Source = source;
						img.SetValue(Grid.ColumnProperty, columnNo);
						img.HorizontalAlignment = HorizontalAlignment.Center;
						img.VerticalAlignment = VerticalAlignment.Center;
						img.Stretch = Stretch.None;
						return img;
					}
				}
			}
			TextBlock textBlock = new TextBlock();
			textBlock.HorizontalAlignment = HorizontalAlignment.Center;
			textBlock.VerticalAlignment = VerticalAlignment.Center;
			textBlock.SetValue(Grid.ColumnProperty, columnNo);
			textBlock.Text = DataSetHelper.GetColumnHeader(column.Table.DataSet, column.Table.TableName, column.ColumnName);
			// TryFindResource returns null when the style is absent, and the text block then keeps
			// its default style.
			Style style = (TryFindResource("TextBlockHeader") as Style);
			if (style != null)
			{
				textBlock.Style = style;
			}
			return textBlock;
		}

		private ColumnDefinition CreateColumnDefinition(DataColumn column)
		{
			ColumnDefinition result = new ColumnDefinition();
			if (!column.ColumnName.Equals(this.headerCol))
			{
				result.Width = new GridLength(HDHeaderControl.PARAMCOLWIDTH);
			}
			else
			{
				result.Width = new GridLength(1, GridUnitType.Star);
			}
			return result;
		}

		private void WidthComboBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Only a selection that differs from the stored length is written, because the setter
			// rewrites every row.
			var val = (int)this.WidthComboBox.SelectedItem;
			if (val != this.HeaderLength)
			{
				HeaderLength = val;
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(string propertyName)
		{
			// Copying the delegate to a local means a subscriber removed between the null check
			// and the call cannot make the call fail.
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Gives the MaxLength of a header text box from the row's bold flag: half of the current
		/// length when bold, the full length otherwise.
		/// </summary>
		public class BoldToVariableLengthConverter : IValueConverter
		{
			/// <summary>
			/// A function rather than a fixed number, so each conversion reads HeaderLength as it
			/// is at that moment.
			/// </summary>
			private readonly Func<int> _lengthFunc;

			public BoldToVariableLengthConverter(Func<int> lengthFunc)
			{
				_lengthFunc = lengthFunc;
			}

			public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
			{
				if (value is bool && (bool)value)
				{
					return _lengthFunc() / 2;
				}
				return _lengthFunc();
			}

			/// <summary>
			/// The bindings that use this converter are one-way, so no value is converted back.
			/// </summary>
			public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
			{
				throw new NotSupportedException();
			}
		}
	}
}
