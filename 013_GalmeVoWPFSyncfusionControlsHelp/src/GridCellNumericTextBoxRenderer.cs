/*
 * Grid cell renderer that right-aligns the text shown when a cell is not being edited. While a
 * cell is edited, it filters what is typed into the TextBox. The typing handler is attached when
 * the edit element is initialised and removed when the renderer unwires it. Each text composition
 * is checked by itself, not the resulting text, and is blocked unless it passes
 * IsValidNumericString.
 */
using PrinoVia.Helpers;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.Grid.Cells;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GalmeVo.WPF.SyncfusionControls.Helpers
{
	public class GridCellNumericTextBoxRenderer : GridCellTextBoxRenderer
	{
		public override void OnInitializeDisplayElement(DataColumnBase pmDataColumn, TextBlock pmUIElement, object? pmDataContext)
		{
			base.OnInitializeDisplayElement(pmDataColumn, pmUIElement, pmDataContext);
			pmUIElement.TextAlignment = TextAlignment.Right;
			Logger.Log("OnInitializeDisplayElement");
		}

		public override void OnInitializeEditElement(DataColumnBase pmDataColumn, TextBox pmUIElement, object? pmDataContext)
		{
			base.OnInitializeEditElement(pmDataColumn, pmUIElement, pmDataContext);
			// Removing the handler first keeps a single subscription when the same TextBox is
			// initialised again.
			pmUIElement.PreviewTextInput -= UIElementOnPreviewTextInput;
			pmUIElement.PreviewTextInput += UIElementOnPreviewTextInput;
		}

		protected override void OnUnwireEditUIElement(TextBox pmUIElement)
		{
			base.OnUnwireEditUIElement(pmUIElement);
			pmUIElement.PreviewTextInput -= UIElementOnPreviewTextInput;
		}

		private void UIElementOnPreviewTextInput(object pmSender, TextCompositionEventArgs e)
		{
			if (!string.IsNullOrEmpty(e.Text))
			{
				// Setting Handled to true stops the typed text from reaching the TextBox.
				e.Handled = !IsValidNumericString(e.Text);
			}
		}

		private bool IsValidNumericString(string pmString)
		{
			if (!string.IsNullOrEmpty(pmString))
			{
				// The first character must be a digit or '-', so "-" passes and "a" is rejected.
				if (!char.IsNumber(pmString, 0) && pmString[0] != '-')
				{
					return false;
				}
				if (pmString.Length > 0)
				{
					for (int i = 1; i < pmString.Length; i++)
					{
						// Later characters may be digits or punctuation: "1,5" passes, while "1a"
						// fails at index 1.
						if (!char.IsNumber(pmString, i) && !char.IsPunctuation(pmString, i))
						{
							return false;
						}
					}
				}
			}
			// Null or empty input counts as valid.
			return true;
		}
	}
}
