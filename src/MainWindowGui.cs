/*
 * Handles the main window's color picker, font panel, links and tab changes. A color reaches
 * SetColor in one of two ways: picking an entry in one of five lists (basic, light, dark, other,
 * self-defined) loads its ARGB parts into the four up/down controls, and editing those controls
 * rebuilds an eight-digit hex string and wraps it as a PredefinedColor named "user". The field
 * m_bHandleColorSelection is shared between the two paths so that a list pick does not feed back
 * through the up/down handlers. Self-defined colors, at most 20, live in ListPredefinedColorsSelf
 * and are copied into twenty fixed settings slots: SaveSelfDefinedColors writes them and
 * GetSelfDefinedColors reads them back. Each handler catches its own exceptions and reports them
 * through AddError.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using System.ComponentModel;

using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Navigation;

using Microsoft.Win32;
using Xceed.Wpf.Toolkit;
using Designer.Properties;

namespace Designer
{
	public partial class MainWindow : Window
	{
		#region GuiErkennung und Aktionen
		/// <summary>
		/// Loads a pick from the basic list into the editor. The other four list handlers follow
		/// the same steps, so a change to one usually belongs in all five. Setting SelectedIndex to
		/// -1 on the other lists fires their own SelectionChanged, which returns at once on -1, so
		/// only one list keeps a selection.
		/// </summary>
		private void ListPredefinedColorsBasic_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				if (null == ListPredefinedColorsBasic) return;
				// Nothing is selected, for example right after another list handler cleared this
				// one, so there is nothing to load.
				if (-1 == ListPredefinedColorsBasic.SelectedIndex) return;
				// Cleared before the up/down values are written. Each of the four writes below
				// raises a ValueChanged, and UpDownColorXX_ValueChanged returns while this flag is
				// false, so the list color is not replaced by a rebuilt "user" color.
				m_bHandleColorSelection = false;
				ListPredefinedColorsLight.SelectedIndex = -1;
				ListPredefinedColorsDark.SelectedIndex = -1;
				ListPredefinedColorsOther.SelectedIndex = -1;
				ListPredefinedColorsSelf.SelectedIndex = -1;
				// The cast requires the list items to be PredefinedColor; any other item throws
				// and is reported through AddError.
				PredefinedColor SelColor = (PredefinedColor)(ListPredefinedColorsBasic.SelectedItem);
				// Each byte from 0 to 255 becomes a double for the up/down controls, so an opaque
				// color gives Alpha 255.0.
				UpDownColorAlpha.Value = Convert.ToDouble(SelColor.TheColor.A);
				UpDownColorRed.Value = Convert.ToDouble(SelColor.TheColor.R);
				UpDownColorGreen.Value = Convert.ToDouble(SelColor.TheColor.G);
				UpDownColorBlue.Value = Convert.ToDouble(SelColor.TheColor.B);
				// The color is applied once, after all four controls hold its parts.
				SetColor(SelColor);
			}
			catch (Exception ex) { AddError("ListPredefinedColorsBasic_SelectionChanged", ex.Message); }
		}
		/// <summary>
		/// Same steps as the basic list handler, applied to the light list.
		/// </summary>
		private void ListPredefinedColorsLight_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				if (null == ListPredefinedColorsLight) return;
				if (-1 == ListPredefinedColorsLight.SelectedIndex) return;
				m_bHandleColorSelection = false;
				ListPredefinedColorsBasic.SelectedIndex = -1;
				ListPredefinedColorsDark.SelectedIndex = -1;
				ListPredefinedColorsOther.SelectedIndex = -1;
				ListPredefinedColorsSelf.SelectedIndex = -1;
				PredefinedColor SelColor = (PredefinedColor)(ListPredefinedColorsLight.SelectedItem);
				UpDownColorAlpha.Value = Convert.ToDouble(SelColor.TheColor.A);
				UpDownColorRed.Value = Convert.ToDouble(SelColor.TheColor.R);
				UpDownColorGreen.Value = Convert.ToDouble(SelColor.TheColor.G);
				UpDownColorBlue.Value = Convert.ToDouble(SelColor.TheColor.B);
				SetColor(SelColor);
			}
			catch (Exception ex) { AddError("ListPredefinedColorsLight_SelectionChanged", ex.Message); }
		}
		/// <summary>
		/// Same steps as the basic list handler, applied to the dark list.
		/// </summary>
		private void ListPredefinedColorsDark_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				if (null == ListPredefinedColorsDark) return;
				if (-1 == ListPredefinedColorsDark.SelectedIndex) return;
				m_bHandleColorSelection = false;
				ListPredefinedColorsBasic.SelectedIndex = -1;
				ListPredefinedColorsLight.SelectedIndex = -1;
				ListPredefinedColorsOther.SelectedIndex = -1;
				ListPredefinedColorsSelf.SelectedIndex = -1;
				PredefinedColor SelColor = (PredefinedColor)(ListPredefinedColorsDark.SelectedItem);
				UpDownColorAlpha.Value = Convert.ToDouble(SelColor.TheColor.A);
				UpDownColorRed.Value = Convert.ToDouble(SelColor.TheColor.R);
				UpDownColorGreen.Value = Convert.ToDouble(SelColor.TheColor.G);
				UpDownColorBlue.Value = Convert.ToDouble(SelColor.TheColor.B);
				SetColor(SelColor);
			}
			catch (Exception ex) { AddError("ListPredefinedColorsDark_SelectionChanged", ex.Message); }
		}
		/// <summary>
		/// Same steps as the basic list handler, applied to the other list.
		/// </summary>
		private void ListPredefinedColorsOther_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				if (null == ListPredefinedColorsOther) return;
				if (-1 == ListPredefinedColorsOther.SelectedIndex) return;
				m_bHandleColorSelection = false;
				ListPredefinedColorsBasic.SelectedIndex = -1;
				ListPredefinedColorsLight.SelectedIndex = -1;
				ListPredefinedColorsDark.SelectedIndex = -1;
				ListPredefinedColorsSelf.SelectedIndex = -1;
				PredefinedColor SelColor = (PredefinedColor)(ListPredefinedColorsOther.SelectedItem);
				UpDownColorAlpha.Value = Convert.ToDouble(SelColor.TheColor.A);
				UpDownColorRed.Value = Convert.ToDouble(SelColor.TheColor.R);
				UpDownColorGreen.Value = Convert.ToDouble(SelColor.TheColor.G);
				UpDownColorBlue.Value = Convert.ToDouble(SelColor.TheColor.B);
				SetColor(SelColor);
			}
			catch (Exception ex) { AddError("ListPredefinedColorsOther_SelectionChanged", ex.Message); }
		}
		/// <summary>
		/// Same steps as the other list handlers, plus control of the remove button, which is shown
		/// only while a self-defined color is selected.
		/// </summary>
		private void ListPredefinedColorsSelf_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				if (null == ListPredefinedColorsSelf) return;
				if (-1 == ListPredefinedColorsSelf.SelectedIndex)
				{
					// Other list handlers clear this list, which lands here, so the remove button
					// hides whenever a color from another list is picked.
					ButtonRemoveSelfDefinedColor.Visibility = Visibility.Collapsed;
					return;
				}
				ButtonRemoveSelfDefinedColor.Visibility = Visibility.Visible;
				m_bHandleColorSelection = false;
				ListPredefinedColorsBasic.SelectedIndex = -1;
				ListPredefinedColorsLight.SelectedIndex = -1;
				ListPredefinedColorsDark.SelectedIndex = -1;
				ListPredefinedColorsOther.SelectedIndex = -1;
				PredefinedColor SelColor = (PredefinedColor)(ListPredefinedColorsSelf.SelectedItem);
				UpDownColorAlpha.Value = Convert.ToDouble(SelColor.TheColor.A);
				UpDownColorRed.Value = Convert.ToDouble(SelColor.TheColor.R);
				UpDownColorGreen.Value = Convert.ToDouble(SelColor.TheColor.G);
				UpDownColorBlue.Value = Convert.ToDouble(SelColor.TheColor.B);
				SetColor(SelColor);
			}
			catch (Exception ex) { AddError("ListPredefinedColorsSelf_SelectionChanged", ex.Message); }
		}
		private void ButtonAddSelfDefinedColor_Click(object sender, RoutedEventArgs e) { onAddSelfDefinedColor(); }
		/// <summary>
		/// Stores the current up/down color as a new self-defined color, then selects it. Selecting
		/// it runs ListPredefinedColorsSelf_SelectionChanged, which loads the color back into the
		/// editor.
		/// </summary>
		private void onAddSelfDefinedColor()
		{
			// Twenty is the number of settings slots that SaveSelfDefinedColors can write, so a
			// twenty-first entry would have no place to be saved.
			if (ListPredefinedColorsSelf.Items.Count.Equals(20))
			{
				Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow,
							"Maximal 20 selbstdefinierte Farben können erstellt werden.",
							"Maximum erreicht", MessageBoxButton.OK, MessageBoxImage.Information);
				return;
			}
			// Each part becomes two lowercase hex digits in the order alpha, red, green, blue.
			// Values below 16 get a leading zero so every part keeps its width. Example: A=255,
			// R=10, G=0, B=128 gives "ff" + "0a" + "00" + "80" = "ff0a0080".
			int TheValue = Convert.ToInt32(UpDownColorAlpha.Value);
			string strColor = ((TheValue < 16) ? "0" : "") + Convert.ToString(TheValue, 16);
			TheValue = Convert.ToInt32(UpDownColorRed.Value);
			strColor += ((TheValue < 16) ? "0" : "") + Convert.ToString(TheValue, 16);
			TheValue = Convert.ToInt32(UpDownColorGreen.Value);
			strColor += ((TheValue < 16) ? "0" : "") + Convert.ToString(TheValue, 16);
			TheValue = Convert.ToInt32(UpDownColorBlue.Value);
			strColor += ((TheValue < 16) ? "0" : "") + Convert.ToString(TheValue, 16);
			// The hex string is both the name and the value. The name is what
			// SaveSelfDefinedColors stores, and GetSelfDefinedColors passes it back as both
			// arguments.
			PredefinedColor NewSelfColor = new PredefinedColor(strColor, strColor);
			ListPredefinedColorsSelf.Items.Add(NewSelfColor);
			// Saved before selecting, so the settings already hold the new entry when the
			// selection handler runs.
			SaveSelfDefinedColors();
			// The new entry was appended, so it is the last item; it is scrolled into view and
			// selected.
			ListPredefinedColorsSelf.ScrollIntoView(ListPredefinedColorsSelf.Items[ListPredefinedColorsSelf.Items.Count - 1]);
			ListPredefinedColorsSelf.SelectedIndex = ListPredefinedColorsSelf.Items.Count - 1;
		}
		/// <summary>
		/// Removes every selected self-defined color one at a time. Each Remove takes the current
		/// SelectedItem out of the selection, and the loop runs until no selection is left. The
		/// settings are then rewritten from the remaining list.
		/// </summary>
		private void ButtonRemoveSelfDefinedColor_Click(object sender, RoutedEventArgs e)
		{
			while (ListPredefinedColorsSelf.SelectedItems.Count > 0) ListPredefinedColorsSelf.Items.Remove(ListPredefinedColorsSelf.SelectedItem);
			SaveSelfDefinedColors();
		}
		/// <summary>
		/// Copies ListPredefinedColorsSelf into the twenty fixed settings slots in list order, so
		/// slot 00 holds the first entry. All slots are blanked first; without that, removing an
		/// entry would leave a stale or duplicated name in the last slot that was in use. Example:
		/// with 3 entries, slots 00 to 02 get their names and slots 03 to 19 stay empty.
		/// </summary>
		private void SaveSelfDefinedColors()
		{
			Designer.Properties.Settings.Default.SelfDefinedColor00 = "";
			Designer.Properties.Settings.Default.SelfDefinedColor01 = "";
			Designer.Properties.Settings.Default.SelfDefinedColor02 = "";
			Designer.Properties.Settings.Default.SelfDefinedColor03 = "";
			Designer.Properties.Settings.Default.SelfDefinedColor04 = "";
			Designer.Properties.Settings.Default.SelfDefinedColor05 = "";
			Designer.Properties.Settings.Default.SelfDefinedColor06 = "";
			Designer.Properties.Settings.Default.SelfDefinedColor07 = "";
			Designer.Properties.Settings.Default.SelfDefinedColor08 = "";
			Designer.Properties.Settings.Default.SelfDefinedColor09 = "";
			Designer.Properties.Settings.Default.SelfDefinedColor10 = "";
			Designer.Properties.Settings.Default.SelfDefinedColor11 = "";
			Designer.Properties.Settings.Default.SelfDefinedColor12 = "";
			Designer.Properties.Settings.Default.SelfDefinedColor13 = "";
			Designer.Properties.Settings.Default.SelfDefinedColor14 = "";
			Designer.Properties.Settings.Default.SelfDefinedColor15 = "";
			Designer.Properties.Settings.Default.SelfDefinedColor16 = "";
			Designer.Properties.Settings.Default.SelfDefinedColor17 = "";
			Designer.Properties.Settings.Default.SelfDefinedColor18 = "";
			Designer.Properties.Settings.Default.SelfDefinedColor19 = "";
			// Each block writes its slot only if the list is long enough to have an entry at that
			// index.
			if (ListPredefinedColorsSelf.Items.Count >= 1)
			{
				PredefinedColor NewSelfColor = (PredefinedColor)(ListPredefinedColorsSelf.Items[0]);
				Designer.Properties.Settings.Default.SelfDefinedColor00 = NewSelfColor.ColorName;
			}
			if (ListPredefinedColorsSelf.Items.Count >= 2)
			{
				PredefinedColor NewSelfColor = (PredefinedColor)(ListPredefinedColorsSelf.Items[1]);
				Designer.Properties.Settings.Default.SelfDefinedColor01 = NewSelfColor.ColorName;
			}
			if (ListPredefinedColorsSelf.Items.Count >= 3)
			{
				PredefinedColor NewSelfColor = (PredefinedColor)(ListPredefinedColorsSelf.Items[2]);
				Designer.Properties.Settings.Default.SelfDefinedColor02 = NewSelfColor.ColorName;
			}
			if (ListPredefinedColorsSelf.Items.Count >= 4)
			{
				PredefinedColor NewSelfColor = (PredefinedColor)(ListPredefinedColorsSelf.Items[3]);
				Designer.Properties.Settings.Default.SelfDefinedColor03 = NewSelfColor.ColorName;
			}
			if (ListPredefinedColorsSelf.Items.Count >= 5)
			{
				PredefinedColor NewSelfColor = (PredefinedColor)(ListPredefinedColorsSelf.Items[4]);
				Designer.Properties.Settings.Default.SelfDefinedColor04 = NewSelfColor.ColorName;
			}
			if (ListPredefinedColorsSelf.Items.Count >= 6)
			{
				PredefinedColor NewSelfColor = (PredefinedColor)(ListPredefinedColorsSelf.Items[5]);
				Designer.Properties.Settings.Default.SelfDefinedColor05 = NewSelfColor.ColorName;
			}
			if (ListPredefinedColorsSelf.Items.Count >= 7)
			{
				PredefinedColor NewSelfColor = (PredefinedColor)(ListPredefinedColorsSelf.Items[6]);
				Designer.Properties.Settings.Default.SelfDefinedColor06 = NewSelfColor.ColorName;
			}
			if (ListPredefinedColorsSelf.Items.Count >= 8)
			{
				PredefinedColor NewSelfColor = (PredefinedColor)(ListPredefinedColorsSelf.Items[7]);
				Designer.Properties.Settings.Default.SelfDefinedColor07 = NewSelfColor.ColorName;
			}
			if (ListPredefinedColorsSelf.Items.Count >= 9)
			{
				PredefinedColor NewSelfColor = (PredefinedColor)(ListPredefinedColorsSelf.Items[8]);
				Designer.Properties.Settings.Default.SelfDefinedColor08 = NewSelfColor.ColorName;
			}
			if (ListPredefinedColorsSelf.Items.Count >= 10)
			{
				PredefinedColor NewSelfColor = (PredefinedColor)(ListPredefinedColorsSelf.Items[9]);
				Designer.Properties.Settings.Default.SelfDefinedColor09 = NewSelfColor.ColorName;
			}
			if (ListPredefinedColorsSelf.Items.Count >= 11)
			{
				PredefinedColor NewSelfColor = (PredefinedColor)(ListPredefinedColorsSelf.Items[10]);
				Designer.Properties.Settings.Default.SelfDefinedColor10 = NewSelfColor.ColorName;
			}
			if (ListPredefinedColorsSelf.Items.Count >= 12)
			{
				PredefinedColor NewSelfColor = (PredefinedColor)(ListPredefinedColorsSelf.Items[11]);
				Designer.Properties.Settings.Default.SelfDefinedColor11 = NewSelfColor.ColorName;
			}
			if (ListPredefinedColorsSelf.Items.Count >= 13)
			{
				PredefinedColor NewSelfColor = (PredefinedColor)(ListPredefinedColorsSelf.Items[12]);
				Designer.Properties.Settings.Default.SelfDefinedColor12 = NewSelfColor.ColorName;
			}
			if (ListPredefinedColorsSelf.Items.Count >= 14)
			{
				PredefinedColor NewSelfColor = (PredefinedColor)(ListPredefinedColorsSelf.Items[13]);
				Designer.Properties.Settings.Default.SelfDefinedColor13 = NewSelfColor.ColorName;
			}
			if (ListPredefinedColorsSelf.Items.Count >= 15)
			{
				PredefinedColor NewSelfColor = (PredefinedColor)(ListPredefinedColorsSelf.Items[14]);
				Designer.Properties.Settings.Default.SelfDefinedColor14 = NewSelfColor.ColorName;
			}
			if (ListPredefinedColorsSelf.Items.Count >= 16)
			{
				PredefinedColor NewSelfColor = (PredefinedColor)(ListPredefinedColorsSelf.Items[15]);
				Designer.Properties.Settings.Default.SelfDefinedColor15 = NewSelfColor.ColorName;
			}
			if (ListPredefinedColorsSelf.Items.Count >= 17)
			{
				PredefinedColor NewSelfColor = (PredefinedColor)(ListPredefinedColorsSelf.Items[16]);
				Designer.Properties.Settings.Default.SelfDefinedColor16 = NewSelfColor.ColorName;
			}
			if (ListPredefinedColorsSelf.Items.Count >= 18)
			{
				PredefinedColor NewSelfColor = (PredefinedColor)(ListPredefinedColorsSelf.Items[17]);
				Designer.Properties.Settings.Default.SelfDefinedColor17 = NewSelfColor.ColorName;
			}
			if (ListPredefinedColorsSelf.Items.Count >= 19)
			{
				PredefinedColor NewSelfColor = (PredefinedColor)(ListPredefinedColorsSelf.Items[18]);
				Designer.Properties.Settings.Default.SelfDefinedColor18 = NewSelfColor.ColorName;
			}
			// The test is equality with 20 rather than "at least", since onAddSelfDefinedColor
			// stops the list at 20 entries.
			if (ListPredefinedColorsSelf.Items.Count == 20)
			{
				PredefinedColor NewSelfColor = (PredefinedColor)(ListPredefinedColorsSelf.Items[19]);
				Designer.Properties.Settings.Default.SelfDefinedColor19 = NewSelfColor.ColorName;
			}
			// Persists the settings so the self-defined colors survive a restart.
			Designer.Properties.Settings.Default.Save();
			// The add, color dialog and pipette buttons are hidden while the list is full and
			// shown again once it is not. For example, 20 entries hide them and 19 show them.
			ButtonAddSelfDefinedColor.Visibility = ButtonShowColorDialog.Visibility = ButtonColorPipette.Visibility
					= ListPredefinedColorsSelf.Items.Count.Equals(20) ? Visibility.Collapsed : Visibility.Visible;
		}
		/// <summary>
		/// Fills ListPredefinedColorsSelf from the twenty settings slots in slot order, using each
		/// stored string as both the name and the value of a PredefinedColor. An exception, such as
		/// one from a null slot value, stops reading at that slot; colors already added stay in the
		/// list.
		/// </summary>
		private void GetSelfDefinedColors()
		{
			try
			{
				string ColorName = Designer.Properties.Settings.Default.SelfDefinedColor00;
				// Slots that SaveSelfDefinedColors blanked for unused places are skipped; any
				// string of one character or fewer counts as blank.
				if (ColorName.Length > 1)
				{
					PredefinedColor SelfDefined = new PredefinedColor(ColorName, ColorName);
					ListPredefinedColorsSelf.Items.Add(SelfDefined);
				}
				ColorName = Designer.Properties.Settings.Default.SelfDefinedColor01;
				if (ColorName.Length > 1)
				{
					PredefinedColor SelfDefined = new PredefinedColor(ColorName, ColorName);
					ListPredefinedColorsSelf.Items.Add(SelfDefined);
				}
				ColorName = Designer.Properties.Settings.Default.SelfDefinedColor02;
				if (ColorName.Length > 1)
				{
					PredefinedColor SelfDefined = new PredefinedColor(ColorName, ColorName);
					ListPredefinedColorsSelf.Items.Add(SelfDefined);
				}
				ColorName = Designer.Properties.Settings.Default.SelfDefinedColor03;
				if (ColorName.Length > 1)
				{
					PredefinedColor SelfDefined = new PredefinedColor(ColorName, ColorName);
					ListPredefinedColorsSelf.Items.Add(SelfDefined);
				}
				ColorName = Designer.Properties.Settings.Default.SelfDefinedColor04;
				if (ColorName.Length > 1)
				{
					PredefinedColor SelfDefined = new PredefinedColor(ColorName, ColorName);
					ListPredefinedColorsSelf.Items.Add(SelfDefined);
				}
				ColorName = Designer.Properties.Settings.Default.SelfDefinedColor05;
				if (ColorName.Length > 1)
				{
					PredefinedColor SelfDefined = new PredefinedColor(ColorName, ColorName);
					ListPredefinedColorsSelf.Items.Add(SelfDefined);
				}
				ColorName = Designer.Properties.Settings.Default.SelfDefinedColor06;
				if (ColorName.Length > 1)
				{
					PredefinedColor SelfDefined = new PredefinedColor(ColorName, ColorName);
					ListPredefinedColorsSelf.Items.Add(SelfDefined);
				}
				ColorName = Designer.Properties.Settings.Default.SelfDefinedColor07;
				if (ColorName.Length > 1)
				{
					PredefinedColor SelfDefined = new PredefinedColor(ColorName, ColorName);
					ListPredefinedColorsSelf.Items.Add(SelfDefined);
				}
				ColorName = Designer.Properties.Settings.Default.SelfDefinedColor08;
				if (ColorName.Length > 1)
				{
					PredefinedColor SelfDefined = new PredefinedColor(ColorName, ColorName);
					ListPredefinedColorsSelf.Items.Add(SelfDefined);
				}
				ColorName = Designer.Properties.Settings.Default.SelfDefinedColor09;
				if (ColorName.Length > 1)
				{
					PredefinedColor SelfDefined = new PredefinedColor(ColorName, ColorName);
					ListPredefinedColorsSelf.Items.Add(SelfDefined);
				}
				ColorName = Designer.Properties.Settings.Default.SelfDefinedColor10;
				if (ColorName.Length > 1)
				{
					PredefinedColor SelfDefined = new PredefinedColor(ColorName, ColorName);
					ListPredefinedColorsSelf.Items.Add(SelfDefined);
				}
				ColorName = Designer.Properties.Settings.Default.SelfDefinedColor11;
				if (ColorName.Length > 1)
				{
					PredefinedColor SelfDefined = new PredefinedColor(ColorName, ColorName);
					ListPredefinedColorsSelf.Items.Add(SelfDefined);
				}
				ColorName = Designer.Properties.Settings.Default.SelfDefinedColor12;
				if (ColorName.Length > 1)
				{
					PredefinedColor SelfDefined = new PredefinedColor(ColorName, ColorName);
					ListPredefinedColorsSelf.Items.Add(SelfDefined);
				}
				ColorName = Designer.Properties.Settings.Default.SelfDefinedColor13;
				if (ColorName.Length > 1)
				{
					PredefinedColor SelfDefined = new PredefinedColor(ColorName, ColorName);
					ListPredefinedColorsSelf.Items.Add(SelfDefined);
				}
				ColorName = Designer.Properties.Settings.Default.SelfDefinedColor14;
				if (ColorName.Length > 1)
				{
					PredefinedColor SelfDefined = new PredefinedColor(ColorName, ColorName);
					ListPredefinedColorsSelf.Items.Add(SelfDefined);
				}
				ColorName = Designer.Properties.Settings.Default.SelfDefinedColor15;
				if (ColorName.Length > 1)
				{
					PredefinedColor SelfDefined = new PredefinedColor(ColorName, ColorName);
					ListPredefinedColorsSelf.Items.Add(SelfDefined);
				}
				ColorName = Designer.Properties.Settings.Default.SelfDefinedColor16;
				if (ColorName.Length > 1)
				{
					PredefinedColor SelfDefined = new PredefinedColor(ColorName, ColorName);
					ListPredefinedColorsSelf.Items.Add(SelfDefined);
				}
				ColorName = Designer.Properties.Settings.Default.SelfDefinedColor17;
				if (ColorName.Length > 1)
				{
					PredefinedColor SelfDefined = new PredefinedColor(ColorName, ColorName);
					ListPredefinedColorsSelf.Items.Add(SelfDefined);
				}
				ColorName = Designer.Properties.Settings.Default.SelfDefinedColor18;
				if (ColorName.Length > 1)
				{
					PredefinedColor SelfDefined = new PredefinedColor(ColorName, ColorName);
					ListPredefinedColorsSelf.Items.Add(SelfDefined);
				}
				// SaveSelfDefinedColors fills slots from the front, so a filled last slot means
				// twenty colors were saved. The buttons that add colors are therefore hidden, as
				// SaveSelfDefinedColors does for a full list.
				ColorName = Designer.Properties.Settings.Default.SelfDefinedColor19;
				if (ColorName.Length > 1)
				{
					PredefinedColor SelfDefined = new PredefinedColor(ColorName, ColorName);
					ListPredefinedColorsSelf.Items.Add(SelfDefined);
					ButtonAddSelfDefinedColor.Visibility =
							ButtonShowColorDialog.Visibility =
							ButtonColorPipette.Visibility = Visibility.Collapsed;
				}
			}
			catch (Exception ex) { AddError("GetSelfDefinedColors", ex.Message); }
		}
		private void ButtonCloseColorSelector_Click(object sender, RoutedEventArgs e) { CloseColorSelector(); }
		/// <summary>
		/// Swaps the color panel back for the editor expanders and the copy/paste panel, then calls
		/// ShowPipette with true.
		/// </summary>
		private void CloseColorSelector()
		{
			PanelEditorSelectColors.Visibility = Panel_ObjectCopyPaste.Visibility = Visibility.Collapsed;
			PanelEditorExpanders.Visibility = Panel_ObjectCopyPaste.Visibility = Visibility.Visible;
			ShowPipette(true);
		}
		private void ButtonCloseFontSelector_Click(object sender, RoutedEventArgs e) { CloseFontSelector(); }
		/// <summary>
		/// Hides the font panel and shows the editor expanders and the copy/paste panel again;
		/// unlike CloseColorSelector, it does not call ShowPipette.
		/// </summary>
		private void CloseFontSelector()
		{
			PanelEditorSelectFont.Visibility = Visibility.Collapsed;
			PanelEditorExpanders.Visibility = Panel_ObjectCopyPaste.Visibility = Visibility.Visible;
		}
		/// <summary>
		/// Rebuilds the color from the four up/down controls and applies it as a PredefinedColor
		/// named "user". Content is declared outside the try so the error message can show the hex
		/// string built so far.
		/// </summary>
		private void UpDownColorXX_ValueChanged()
		{
			string Content = "";
			try
			{
				// ValueChanged can fire while the window is still loading its XAML, before every
				// one of these fields is set.
				if ((null == UpDownColorAlpha) || (null == UpDownColorRed)
					|| (null == UpDownColorGreen) || (null == UpDownColorBlue)) return;
				// The flag is false while a list handler loads a list color into the controls, so
				// those four writes do not each rebuild the color.
				if (false == m_bHandleColorSelection) return;
				// The self-defined list keeps its selection here; only the four predefined lists
				// are cleared.
				ListPredefinedColorsBasic.SelectedIndex = -1;
				ListPredefinedColorsLight.SelectedIndex = -1;
				ListPredefinedColorsDark.SelectedIndex = -1;
				ListPredefinedColorsOther.SelectedIndex = -1;
				// Builds the same AARRGGBB hex string as onAddSelfDefinedColor. For example, 128,
				// 255, 0, 0 gives "80ff0000".
				int TheValue = Convert.ToInt32(UpDownColorAlpha.Value);
				Content = ((TheValue < 16) ? "0" : "") + Convert.ToString(TheValue, 16);
				TheValue = Convert.ToInt32(UpDownColorRed.Value);
				Content += ((TheValue < 16) ? "0" : "") + Convert.ToString(TheValue, 16);
				TheValue = Convert.ToInt32(UpDownColorGreen.Value);
				Content += ((TheValue < 16) ? "0" : "") + Convert.ToString(TheValue, 16);
				TheValue = Convert.ToInt32(UpDownColorBlue.Value);
				Content += ((TheValue < 16) ? "0" : "") + Convert.ToString(TheValue, 16);
				PredefinedColor SelColor = new PredefinedColor("user", Content);
				SetColor(SelColor);
			}
			catch (Exception ex) { AddError("UpDownColorXX_ValueChanged: " + Content, ex.Message); }
		}
		/// <summary>
		/// All four up/down controls share one handler, since a change to any part needs the whole
		/// color rebuilt.
		/// </summary>
		private void UpDownColorAlpha_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e) { UpDownColorXX_ValueChanged(); }
		private void UpDownColorRed_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e) { UpDownColorXX_ValueChanged(); }
		private void UpDownColorGreen_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e) { UpDownColorXX_ValueChanged(); }
		private void UpDownColorBlue_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e) { UpDownColorXX_ValueChanged(); }
		/// <summary>
		/// Shows an error box naming the place (strWo) and the message (strWas). It is static, so
		/// it needs no window instance. If showing the box throws, a plain second box reports that
		/// exception instead.
		/// </summary>
		private static void AddError(string strWo, string strWas)
		{
			try { System.Windows.MessageBox.Show("Fehler bei " + strWo + ":\n" + strWas, "", MessageBoxButton.OK, MessageBoxImage.Error); }
			catch (Exception ex) { System.Windows.MessageBox.Show("Ausnahme bei AddError:\n" + ex.Message); return; }
		}
		/// <summary>
		/// Opens the link's URI through the shell, so the system's default handler for its scheme
		/// is used; with UseShellExecute true, Process.Start accepts a URI instead of an executable
		/// path. Setting Handled to true marks the navigation request as dealt with.
		/// </summary>
		private void Hyperlink_MailTo_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
			e.Handled = true;
		}
		/// <summary>
		/// Same as the mail link handler, applied to web links.
		/// </summary>
		private void Hyperlink_WWWTo_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
			e.Handled = true;
		}
		/// <summary>
		/// Reacts when the main tab changes. SelectionChanged is a routed event that also bubbles
		/// up from lists and combo boxes inside the tabs, so the removed item must be a TabItem
		/// before anything runs.
		/// </summary>
		private void MainTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				// A change with no removed item has nothing to check, so it is ignored.
				if (e.RemovedItems.Count < 1) return;
				object TabItemSingle = e.RemovedItems[0];
				if (!TabItemSingle.GetType().Equals(typeof(TabItem))) return;
				TabItem TabItemCurr = (TabItem)MainTabControl.SelectedItem;
				if (null == TabItemCurr) return;
				if (null == TabItemCurr.Tag) return;
				// Tabs are identified by their Tag text, and "Impressum" starts the blur
				// storyboard from the resources. If the resource is missing, TryFindResource
				// yields null and the Begin call throws; the catch below reports that.
				if (TabItemCurr.Tag.ToString().Equals("Impressum"))
				{
					((Storyboard)(TryFindResource("Story_BlurEffektImpressum"))).Begin();
					return;
				}
				if (TabItemCurr.Tag.ToString().Equals("Overview"))
				{
					// A wait cursor shows while the overview is rebuilt. The overview first takes
					// the year selected in ComboYear, and setting Cursor to null returns to the
					// default cursor.
					Cursor = Cursors.Wait;
					ComboYearOverview.SelectedIndex = ComboYear.SelectedIndex;
					UpdateOverview(true);
					Cursor = null;
					return;
				}
			}
			catch (Exception ex)
			{
				AddError("MainTabControl_SelectionChanged", ex.Message);
			}
		}
		/// <summary>
		/// Each time the tab gets focus, its scroll viewer returns to the top.
		/// </summary>
		private void TabWiderruf_GotFocus(object sender, RoutedEventArgs e) { ScrollViewer_TabWiderruf.ScrollToTop(); }
		#endregion GuiErkennung und Aktionen
	}
}
