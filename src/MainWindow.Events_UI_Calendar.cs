/*
 * Event handlers for the calendar's day grid: they export the special days of every page to an XML
 * file and import them again, and they apply week-number, visibility, position, rotation, skew and
 * column settings. Nearly every handler returns at once until m_bInitReady is set, and the value
 * handlers also return while m_bUpdateControlsRunning is set or m_bUpdateControls is cleared.
 * Settings are written to m_DateControl, or to both m_DateControl and m_DateControl02. Then
 * SetDateControl/SetDateControl02 and UpdateControls refresh the view, and SaveUndoSettings
 * records the change. Export and import go through the project's pages by changing the ComboMonth
 * and ComboYear selection and then calling Date_SelectionChanged, so that m_DateControl and
 * m_nMonth hold the page being read or changed.
 */
using System;
using System.Drawing;
using System.IO;
using System.Security.AccessControl;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using Microsoft.Win32;
using Xceed.Wpf.Toolkit;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Windows.Media.Color;
using Image = System.Drawing.Image;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;

namespace Designer
{
/**
 * \ingroup g_designer_lib_module_designer_gui_mainwindow
 * \brief Functions and events for managing the main window of the designer.
 *
 * This file contains the event functions and general functions of the MainWindow class.
 * All general and event-controlled functions of the MainWindow.xaml are implemented in this file.
 */

public partial class MainWindow
{
/* Buttons: special days */
    void ButtonSpecialDaysExport_Click(object sender, RoutedEventArgs e)
		{
            // Events raised before the window finishes initializing are ignored, as in the other
            // handlers here.
            if( m_bInitReady == false )
                return;

			try
			{
				var dlg = new SaveFileDialog();
				dlg.Filter = "XML-Dateien (*.xml)|*.xml";
				dlg.DefaultExt = "xml";
				// Nothing is written unless the user confirms a file in the dialog; cancelling
				// leaves the project and the selection untouched.
				if ((bool) dlg.ShowDialog())
				{
					// The current page index is saved because the loop below switches ComboMonth
					// to every page; it is put back after the file is closed.
					int nIndex1 = this.ComboMonth.SelectedIndex;

					using (var Stream = new StreamWriter(dlg.OpenFile()))
					{
						var xset = new XmlWriterSettings() {Indent = true, NewLineOnAttributes = true};
						using (var writer = XmlWriter.Create(Stream, xset))
						{
							writer.WriteStartElement("settings");

							// The importer accepts a file only if it contains this export_version
							// element. The value 02 tells it that each Text holds several lines
							// separated by '{'.
							writer.WriteStartElement("export_version");
							writer.WriteString("02");
							writer.WriteEndElement(); //End tag export_version

							writer.WriteStartElement("specialDays");

							// Number of pages to walk: product types 0 and 1 give 12, type 3 gives
							// 24 and type 4 gives m_nNumberOfWeeks; any other type only page 1.
							int nNumberOfMonths = 1;
							switch (m_nProductType)
							{
								case 0:
								case 1:
									nNumberOfMonths = 12;
									break;
								case 3:
									nNumberOfMonths = 24;
									break;
								case 4:
									nNumberOfMonths = this.m_nNumberOfWeeks;
									break;
							}

							// Page numbers start at 1, matching the ComboMonth index. IsPageInXML
							// skips pages that the project does not hold for m_nYear.
							for (int i = 1; i <= nNumberOfMonths; i++)
							{
								if (IsPageInXML(m_nYear, i))
								{
									// m_bHandleDateSelection is cleared while both combos change
									// and set again before the one explicit Date_SelectionChanged
									// call. The reads of m_DateControl and m_nMonth below depend
									// on that call having loaded the newly selected page.
									m_bHandleDateSelection = false;
									this.ComboMonth.SelectedIndex = i;
									this.m_bHandleDateSelection = false;

									// The year item is found by comparing its text with m_nYear;
									// if no item matches, the year selection stays as it was.
									foreach (ComboBoxItem item in ComboYear.Items)
									{
										if (item.Content.ToString().Equals(m_nYear.ToString()))
										{
											ComboYear.SelectedItem = item;
											break;
										}
									}

                                    m_bHandleDateSelection = true;
                                    Date_SelectionChanged();

									string strTexte = "";
									// The days the page shows are checked (for product type 3 the
									// half month, e.g. days 16 to 31). Day kind 2 marks a special
									// day, and only those days are written.
									for (int index = m_DateControl.m_nFirstDay - 1; index < m_DateControl.m_nFirstDay - 1 + m_DateControl.m_nDaysInMonth; index++)
									{
										byte nDayKind = m_DateControl.GetDayKindCustomer(index);

										if (nDayKind.Equals(2) == true)
                                        {
											strTexte = "";
											writer.WriteStartElement("specialDay");
											// Day is written 1-based (index + 1). Month is the
											// loaded page's m_nMonth, not the loop counter i.
											writer.WriteElementString("Day", (index + 1).ToString());
											writer.WriteElementString("Month", m_nMonth.ToString());
											for (int i2 = 0; i2 < 10; i2++)
											{
												strTexte += m_DateControl.GetTextBelowDay(index, i2);
												strTexte += "{";
											}
											writer.WriteElementString("Text", strTexte);
											writer.WriteEndElement(); //End tag specialDay
                                        }
                                    }
								}
							}
							writer.WriteEndElement(); //End tag specialDays
							writer.WriteEndElement(); //End tag settings
						}
						Stream.Flush();
						Stream.Close();
					}

					// Only the month selection is restored; the year combo keeps the last value
					// set in the loop.
					ComboMonth.SelectedIndex = nIndex1;

					MessageBox.Show(Application.Current.MainWindow, "Liste der besonderen Tage gespeichert.", "", MessageBoxButton.OK, MessageBoxImage.Asterisk);
				}
			}
			catch (Exception ex)
			{
                // Any failure while writing is only logged through AddError, and the success
                // message is not shown.
                AddError("ButtonSpecialDaysExport_Click", ex.Message);
			}
		}

		void ButtonSpecialDaysImport_Click(object sender, RoutedEventArgs e)
		{
			if (m_bInitReady == false)
				return;

            // Declared outside the try block so that the error log can report how many entries had
            // been counted when an exception occurred.
            int nCount = 0;
			try
			{
				var dlg = new OpenFileDialog();
				dlg.Multiselect = false;
				dlg.Filter = "XML-Dateien (*.xml)|*.xml";
				dlg.DefaultExt = "xml";
				if ((bool) dlg.ShowDialog())
				{
					bool bValidExportFile = false;
					string strExportVersion = "01";
					// The entries are stored from slot 1, because nCount is raised before each one
					// is stored. Slot 0 keeps its default values, and at most 99 days are read; a
					// 100th specialDay ends the reading.
					int[] arrDay = new int[100];
					int[] arrMonth = new int[100];
					string[] arrText = new string[100];

					var reader = new XmlTextReader(dlg.FileName);
					// With no resolver, the reader does not load external resources such as DTDs
					// that the file refers to.
					reader.XmlResolver = null;
					while (reader.Read())
					{
						// The export_version element marks the file as valid, and the next Read
						// moves onto its text node, which gives the version. specialDay elements
						// that come before export_version are skipped, because bValidExportFile is
						// still false.
						if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("export_version"))
						{
							bValidExportFile = true;
							reader.Read();
							strExportVersion = reader.Value;
						}
						else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("specialDay") && bValidExportFile)
						{
							if (nCount.Equals(99))
                                break;
							nCount++;

							// The parsing depends on the indented layout that the export writes.
							// From specialDay, the first Read lands on the whitespace node and the
							// second on <Day>, and one more Read reaches its text. After that,
							// three Reads pass </Day>, the whitespace and reach <Month>, and the
							// same holds for Text. If the layout or the element order differs, the
							// slot keeps its default value.
							reader.Read();
							reader.Read();
							if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("Day"))
							{
								reader.Read();
								if (reader.NodeType == XmlNodeType.Text)
									arrDay[nCount] = Convert.ToInt32(reader.Value);
							}
							reader.Read();
							reader.Read();
							reader.Read();
							if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("Month"))
							{
								reader.Read();
								if (reader.NodeType == XmlNodeType.Text)
									arrMonth[nCount] = Convert.ToInt32(reader.Value);
							}
							reader.Read();
							reader.Read();
							reader.Read();
							if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("Text"))
							{
								reader.Read();
								if (reader.NodeType == XmlNodeType.Text)
									arrText[nCount] = reader.Value;
							}
                        }
					}

					// There are three outcomes: a file without export_version gets an error, a
					// valid file with entries asks for confirmation, and a valid file without
					// entries gets a warning.
					if (bValidExportFile == false)
					{
						MessageBox.Show(Application.Current.MainWindow, "Keine gültige Datei zum Importieren der besonderen Tage.", "", MessageBoxButton.OK, MessageBoxImage.Error);
						
					} else if (nCount > 0)
					{
						// The prompt shows nCount; the import is applied only to pages that
						// IsPageInXML finds.
						if (MessageBox.Show(Application.Current.MainWindow, "Die Funktion kann nur auf bereits angelegte Seiten angewendet werden.\n" + nCount + " Daten importieren?", "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
						{
							this.Cursor = Cursors.Wait;
							DoEvents();

							int nIndex1 = this.ComboMonth.SelectedIndex;

							// The same rule for the page count as in the export, so both walk the
							// same pages.
							int nNumberOfMonths = 1;
							switch (m_nProductType)
							{
								case 0:
								case 1:
									nNumberOfMonths = 12;
									break;
								case 3:
									nNumberOfMonths = 24;
									break;
								case 4:
									nNumberOfMonths = this.m_nNumberOfWeeks;
									break;
							}

							for (int i = 1; i <= nNumberOfMonths; i++)
							{
								if (IsPageInXML(m_nYear, i))
								{
									m_bHandleDateSelection = false;
									this.ComboMonth.SelectedIndex = i;
									this.m_bHandleDateSelection = false;

									foreach (ComboBoxItem item in ComboYear.Items)
									{
										if (item.Content.ToString().Equals(m_nYear.ToString()))
										{
											ComboYear.SelectedItem = item;
											break;
										}
									}

									m_bHandleDateSelection = true;
									Date_SelectionChanged();

									this.Cursor = Cursors.Wait;
									DoEvents();

									// Days here are 1-based and cover the days the page shows, as
									// in the export. The day control's slots are 0-based, hence
									// index - 1.
									for (int index = m_DateControl.m_nFirstDay; index < m_DateControl.m_nFirstDay + m_DateControl.m_nDaysInMonth; index++)
									{
										// Every slot from 0 to nCount is compared with the day
										// number and the loaded page's m_nMonth. A match sets day
										// kind 2 first, so the day is marked even when no text is
										// applied.
										for (int i2 = 0; i2 <= nCount; i2++)
										{
											if (arrDay[i2].Equals(index) && arrMonth[i2].Equals(m_nMonth))
											{
												m_DateControl.SetDayKindOfDay(index - 1, 2);
												if (arrText[i2].Equals("empty") == false && arrText[i2].Length > 0)
                                                {
													if (strExportVersion.Equals("01"))
													{
														m_DateControl.SetTextBelowDay(index - 1, 0, arrText[i2]);
													}else if (strExportVersion.Equals("02"))
													{
														string[] arrTexte = arrText[i2].Split('{');
														if (arrTexte != null && arrTexte.Length.Equals(6))
														{
															for (int i3 = 0; i3 < 5; i3++)
                                                            {
																m_DateControl.SetTextBelowDay(index - 1, i3, arrTexte[i3]);
                                                            }
														}
														else if (arrTexte != null && arrTexte.Length.Equals(11))
                                                        {
															for (int i3 = 0; i3 < 10; i3++)
															{
																m_DateControl.SetTextBelowDay(index - 1, i3, arrTexte[i3]);
															}
														}
                                                    }
                                                }
											}
										}
									}

									// Each changed page refreshes both day controls and saves the
									// project under m_strProjectName before the next iteration
									// loads another page into the same controls.
									this.SetDateControl(false);
                                    this.SetDateControl02(false);
									this.SaveSettings2XML(this.m_strProjectName, false);
								}
							}

							// Restores the month selection from before the import; the year combo
							// is not restored.
							ComboMonth.SelectedIndex = nIndex1;

							this.Cursor = null;

							MessageBox.Show(Application.Current.MainWindow, "Daten importiert.", "", MessageBoxButton.OK, MessageBoxImage.Asterisk);
						}
					}
					else
					{
						MessageBox.Show(Application.Current.MainWindow, "Keine Daten zum Importieren gefunden", "", MessageBoxButton.OK, MessageBoxImage.Warning);
					}

					reader.Close();
				}
			}
			catch (Exception ex)
			{
			    // nCount is added to the log so that a failure can be traced to the entry being
			    // parsed or applied.
			    AddError("ButtonSpecialDaysImport_Click", ex.Message + "\n" + nCount);
			}
		}

		void CheckShowWeekNumbers_Click(Object sender, RoutedEventArgs e)
        {
            if( m_bInitReady == false )
                return;

			try
			{
				// The flag is stored on m_DateControl only; the thumbnails below copy it from
				// there.
				m_DateControl.m_bShowWeekNumbers = (bool)this.CheckShowWeekNumbers.IsChecked;
                SetDateControl();
                SetDateControl02();

                // When the grid is split, UpdateControls runs twice, first with m_DateControl
                // focused and then with m_DateControl02 focused, so each half is refreshed, and
                // focus ends on m_DateControl02. The same sequence follows the other setting
                // changes below.
                if (m_DateControl.m_bSplit == true)
                {
                    m_DateControl.m_bHasFocus = true;
                    m_DateControl02.m_bHasFocus = false;
                    UpdateControls();
                    m_DateControl.m_bHasFocus = false;
                    m_DateControl02.m_bHasFocus = true;
                    UpdateControls();
                }
                else UpdateControls();

                // The thumbnail array is read in order up to the first null entry. Each thumbnail
                // is rebuilt for its own year and month so that the new week-number setting takes
                // effect.
                foreach (MyMonthThumbControl thumbControl in ArrayMonthThumbs)
				{
					if (thumbControl == null)
						break;
					thumbControl.m_bShowWeekNumbers = m_DateControl.m_bShowWeekNumbers;
                    thumbControl.SetDates(thumbControl.m_nYear, thumbControl.m_nMonth, true);
                }

				SaveUndoSettings();
            }
            catch (Exception ex)
			{
				MainWindow.AddError( "FontPickerWeekNumbers_MyEvent", ex.Message);
			}
        }

		void ButtonSelectFont_WeekNumbers_Click(Object sender, RoutedEventArgs e)
        {
            try
			{
				// The value 3 records which setting the font selector result is applied to; the
				// current week-number font is passed in as the starting value.
				m_nFontButtonPressed = 3;
				ShowFontSelector( m_DateControl.m_strFontFamilyWeekNumbers );
            }
            catch (Exception ex)
			{
				MainWindow.AddError( "ButtonSelectFont_WeekNumbers_Click", ex.Message);
			}
        }

		void ColorPickerWeekNumbers_Click(Object sender, RoutedEventArgs e)
        {
            if( m_bInitReady == false )
                return;

			try
			{
				// The value 8 records which color setting the picker result is applied to; the
				// current week-number color is passed in as the starting value.
				m_nColorButtonPressed = 8;
				SetSelectedColor(m_DateControl.m_colorWeekNumbers);
                SaveUndoSettings();
            }
            catch (Exception ex)
			{
				MainWindow.AddError( "ColorPickerWeekNumbers_Click", ex.Message );
			}
        }

		void ButtonBoldWeekNumbers_Click(Object sender, RoutedEventArgs e)
        {
            if( m_bInitReady == false )
                return;

			try
			{
				// Each click flips the bold flag of m_DateControl, then both controls are
				// refreshed as for the other week-number settings.
				m_DateControl.m_bBoldWeekNumbers = !m_DateControl.m_bBoldWeekNumbers;
                SetDateControl();
                SetDateControl02();

                if (m_DateControl.m_bSplit == true)
                {
                    m_DateControl.m_bHasFocus = true;
                    m_DateControl02.m_bHasFocus = false;
                    UpdateControls();
                    m_DateControl.m_bHasFocus = false;
                    m_DateControl02.m_bHasFocus = true;
                    UpdateControls();
                }
                else UpdateControls();
            }
            catch (Exception ex)
			{
				MainWindow.AddError( "ButtonBoldWeekNumbers_Click", ex.Message );
			}
        }

		void RadioWeekNumbersPosition_Left_Checked(Object sender, RoutedEventArgs e)
        {
            // Both radio buttons share SetWeekNumbersPosition, which reads the state of the Left
            // button rather than the sender.
            SetWeekNumbersPosition();
        }

		void RadioWeekNumbersPosition_Right_Checked(Object sender, RoutedEventArgs e)
		{
			SetWeekNumbersPosition();
        }

		void SetWeekNumbersPosition()
        {
            if( m_bInitReady == false )
                return;

			try
			{
				// Any state other than Left checked, including an undetermined one, gives "right".
				string strPos = "left";
				if ((bool) RadioWeekNumbersPosition_Left.IsChecked) strPos = "left";
				else strPos = "right";
				m_DateControl.m_strWeekNumbersPosition = strPos;
                SetDateControl();
                SetDateControl02();

                if (m_DateControl.m_bSplit == true)
                {
                    m_DateControl.m_bHasFocus = true;
                    m_DateControl02.m_bHasFocus = false;
                    UpdateControls();
                    m_DateControl.m_bHasFocus = false;
                    m_DateControl02.m_bHasFocus = true;
                    UpdateControls();
                }
                else UpdateControls();
            }
			catch (Exception ex)
			{
				MainWindow.AddError( "SetWeekNumbersPosition", ex.Message );
			}
        }

		void NumericSizeWeekNumbers_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			if(m_bInitReady == false || m_bUpdateControlsRunning == true || m_bUpdateControls == false)
				return;

			// A cleared box gives a null NewValue. The error is shown and OldValue is put back,
			// and setting Value raises this handler again with the old value, which passes this
			// check.
			if (e.NewValue == null)
			{
				Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
				NumericSizeWeekNumbers.Value = (Convert.ToDouble(e.OldValue));
				return;
			}
			
			try
			{
				// The size is kept both relative to the page and in absolute terms: the absolute
				// size is CanvasPage.Height / 2000 times the entered value. For example, a height
				// of 1000 and a value of 40 give 20.
				m_DateControl.m_dFontSizeWeekNumbersRel = Convert.ToDouble(e.NewValue);
				m_DateControl.m_dFontSizeWeekNumbers = ((double)(CanvasPage.Height / 2000f)) * (Convert.ToDouble(e.NewValue));

                SetDateControl();
                SetDateControl02();

                if (m_DateControl.m_bSplit == true)
                {
                    m_DateControl.m_bHasFocus = true;
                    m_DateControl02.m_bHasFocus = false;
                    UpdateControls();
                    m_DateControl.m_bHasFocus = false;
                    m_DateControl02.m_bHasFocus = true;
                    UpdateControls();
                }
                else UpdateControls();
            }
			catch (Exception ex)
			{
				MainWindow.AddError( "NumericSizeWeekNumbers_ValueChanged", ex.Message );
			}
		}

		void CheckShowDays_Click(object sender, RoutedEventArgs e)
		{
			// Clearing the check box needs a confirmation; if the user declines, the method
			// returns without calling ShowDateControl.
			if (CheckShowDays.IsChecked == false)
			{
				if (MessageBox.Show(Application.Current.MainWindow, "Datenfeld aus der Ansicht entfernen?", "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
				{
					ShowDateControl();
				}
				else
				{
					return;
				}
			}
			else
			{
				ShowDateControl();
			}
		}

		private void ShowDateControl()
		{
			if (m_bInitReady == false || m_bUpdateControlsRunning == true || m_bUpdateControls == false)
				return;

			try
			{
				// IsChecked is cast from a nullable bool and decides between the two branches
				// below.
				m_DateControl.m_bShow = (bool)CheckShowDays.IsChecked;

				if (m_DateControl.m_bShow == true)
				{
					// A shown grid is brought to the front at its stored Z-index, and the info
					// field shows that index.
					BringObject2Front(m_DateControl.m_nZIndex);
					InfoObjectZIndex.Text = "Z-Index: " + m_DateControl.m_nZIndex;
				}
				else
				{
					// Hiding the grid also ends the split: the split flag and its check box are
					// cleared, both controls lose focus, and both halves are rebuilt as a single
					// control.
					m_DateControl.m_bSplit = false;
					CheckmatrixSplitt.IsChecked = false;
					m_DateControl.m_bHasFocus = m_DateControl02.m_bHasFocus = false;
					SetDateControl01AfterNoSplit();
					SetDateControl02();
				}

				// Both the show and hide paths end with a redraw, an undo entry and
				// UpdateActivation(true).
				SetDateControl();
				SaveUndoSettings();
				UpdateActivation(true);
			}
			catch (Exception ex)
			{
				MainWindow.AddError("CheckShowDays_Click", ex.Message);
			}
		}

		void UpDownDaysPosX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			if(m_bInitReady == false || m_bUpdateControlsRunning == true || m_bUpdateControls == false)
				return;

			if (e.NewValue == null)
			{
				Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
				UpDownDaysPosX.Value = (Convert.ToDouble(e.OldValue));
				return;
			}

			try
			{
				// The canvas and the input box are checked because this handler can run before
				// those elements exist.
				if (CanvasPage == null || this.UpDownDaysPosX == null)
					return;

				// The position is applied to m_DateControl only. Afterwards, if the grid is split
				// and m_DateControl02 had focus, focus moves to m_DateControl.
				m_DateControl.SetPosX( Convert.ToDouble(this.UpDownDaysPosX.Value) );
				UpdateControls();
                SaveUndoSettings();

                if (m_DateControl.m_bSplit == true && m_DateControl02.m_bHasFocus == true)
                {
                    m_DateControl02.m_bHasFocus = false;
                    m_DateControl.m_bHasFocus = true;
                    if (m_bUpdateControls) UpdateActivation(true);
                }
            }
			catch (Exception ex)
			{
				MainWindow.AddError( "UpDownDaysPosX_ValueChanged", ex.Message );
			}
		}

		void CheckDaysCenterX_Click(object sender, RoutedEventArgs e)
		{
			if(m_bInitReady == false || m_bUpdateControlsRunning == true || m_bUpdateControls == false)
				return;

			//kein try to catch um schnell zu reagieren.
			UpdateControls();
            SaveUndoSettings();

            if (m_DateControl.m_bSplit == true && m_DateControl02.m_bHasFocus == true)
            {
                m_DateControl02.m_bHasFocus = false;
                m_DateControl.m_bHasFocus = true;
                if (m_bUpdateControls) UpdateActivation(true);
            }
        }

		void CheckDays02CenterX_Click(object sender, RoutedEventArgs e)
		{
			if(m_bInitReady == false || m_bUpdateControlsRunning == true || m_bUpdateControls == false)
				return;

			//kein try to catch um schnell zu reagieren.
			UpdateControls();
            SaveUndoSettings();

            // This mirrors CheckDaysCenterX_Click but moves focus from m_DateControl to
            // m_DateControl02.
            if (m_DateControl.m_bSplit == true && m_DateControl.m_bHasFocus == true)
            {
                m_DateControl.m_bHasFocus = false;
                m_DateControl02.m_bHasFocus = true;
                if (m_bUpdateControls) UpdateActivation(true);
            }
        }

		void UpDownDaysPosY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			if(m_bInitReady == false || m_bUpdateControlsRunning == true || m_bUpdateControls == false)
				return;

			if (e.NewValue == null)
			{
				Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
				UpDownDaysPosY.Value = Convert.ToDouble(e.OldValue);
				return;
			}

			try
			{
				if (CanvasPage == null || this.UpDownDaysPosY == null)
					return;

				// As with X, the Y position is applied to m_DateControl only, and focus moves back
				// to m_DateControl when the grid is split.
				m_DateControl.SetPosY( Convert.ToDouble(UpDownDaysPosY.Value) );
				UpdateControls();
				SaveUndoSettings();

                if (m_DateControl.m_bSplit == true && m_DateControl02.m_bHasFocus == true)
                {
                    m_DateControl02.m_bHasFocus = false;
                    m_DateControl.m_bHasFocus = true;
                    if (m_bUpdateControls) UpdateActivation(true);
                }
            }
			catch (Exception ex)
			{
				MainWindow.AddError( "UpDownDaysPosX_ValueChanged", ex.Message );
			}
		}

		void UpDownDaysRotationZ_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			if(m_bInitReady == false || m_bUpdateControlsRunning == true || m_bUpdateControls == false)
				return;

			if (e.NewValue == null)
			{
				Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
				UpDownDaysRotationZ.Value = Convert.ToDouble(e.OldValue);
				return;
			}

			try
			{
				if (CanvasPage == null || this.UpDownDaysRotationZ == null )
					return;

				// The rotation goes to m_DateControl only. UpdateControls is called only when that
				// control's m_bCenterX is set.
				m_DateControl.SetProjectionZ( Convert.ToDouble(UpDownDaysRotationZ.Value) );
				if (m_DateControl.m_bCenterX) UpdateControls();
				SaveUndoSettings();

                if (m_DateControl.m_bSplit == true && m_DateControl02.m_bHasFocus == true)
                {
                    m_DateControl02.m_bHasFocus = false;
                    m_DateControl.m_bHasFocus = true;
                    if (m_bUpdateControls) UpdateActivation(true);
                }
            }
			catch (Exception ex)
			{
				MainWindow.AddError( "UpDownDaysRotationZ_ValueChanged", ex.Message );
			}
		}

		void UpDownDaysSkewX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			if(m_bInitReady == false || m_bUpdateControlsRunning == true || m_bUpdateControls == false)
				return;

			if (e.NewValue == null)
			{
				Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
				UpDownDaysSkewX.Value = Convert.ToDouble(e.OldValue);
				return;
			}

			try
			{
				if (CanvasPage == null || this.UpDownDaysSkewX == null )
					return;

				// The skew is applied to both controls alike, and the focus is not changed.
				m_DateControl.SetSkewX( Convert.ToDouble(UpDownDaysSkewX.Value) );
				m_DateControl02.SetSkewX( Convert.ToDouble(UpDownDaysSkewX.Value) );
				if (m_DateControl.m_bCenterX) UpdateControls();
				SaveUndoSettings();
			}
			catch (Exception ex)
			{
				MainWindow.AddError( "UpDownDaysSkewX_ValueChanged", ex.Message );
			}
		}

		void UpDownDaysSkewY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			if(m_bInitReady == false || m_bUpdateControlsRunning == true || m_bUpdateControls == false)
				return;

			if (e.NewValue == null)
			{
				Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
				UpDownDaysSkewY.Value = Convert.ToDouble(e.OldValue);
				return;
			}

			try
			{
				if (CanvasPage == null || this.UpDownDaysSkewY == null )
					return;

				// As for X, both controls get the same vertical skew, and UpdateControls runs only
				// when m_bCenterX is set.
				m_DateControl.SetSkewY( Convert.ToDouble(UpDownDaysSkewY.Value) );
				m_DateControl02.SetSkewY( Convert.ToDouble(UpDownDaysSkewY.Value) );
				if (m_DateControl.m_bCenterX) UpdateControls();
				SaveUndoSettings();
			}
			catch (Exception ex)
			{
				MainWindow.AddError( "UpDownDaysSkewY_ValueChanged", ex.Message );
			}
		}

		void UpDownDaysColumns_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			if (m_bInitReady == false || m_bUpdateControlsRunning == true || m_bUpdateControls == false)
				return;

			if (e.NewValue == null)
			{
				Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
				UpDownDaysColumns.Value = Convert.ToDouble(e.OldValue);
				return;
			}

			try
			{
				if (CanvasPage == null || this.UpDownDaysColumns == null )
					return;

				// The column width is CanvasPage.Width * value / 400 and is the same for both
				// controls. For example, a width of 2000 and a value of 10 give 50.
				m_DateControl.SetColumnWidth( Convert.ToDouble(CanvasPage.Width * UpDownDaysColumns.Value) / 400);
				m_DateControl02.SetColumnWidth( Convert.ToDouble(CanvasPage.Width * UpDownDaysColumns.Value) / 400);

                SetDateControl();
                SetDateControl02();

                if (m_DateControl.m_bSplit == true)
                {
                    m_DateControl.m_bHasFocus = true;
                    m_DateControl02.m_bHasFocus = false;
                    UpdateControls();
                    m_DateControl.m_bHasFocus = false;
                    m_DateControl02.m_bHasFocus = true;
                    UpdateControls();
                }
                else UpdateControls();
                SaveUndoSettings();
            }
			catch (Exception ex)
			{
				MainWindow.AddError( "UpDownDaysColumns_ValueChanged", ex.Message );
			}
		}

		void UpDownDaysColumn1Width_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			if (m_bInitReady == false || m_bUpdateControlsRunning == true || m_bUpdateControls == false)
				return;

			if (e.NewValue == null)
			{
				Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
				UpDownDaysColumn1Width.Value = Convert.ToDouble(e.OldValue);
				return;
			}

			try
			{
				if (CanvasPage == null || this.UpDownDaysColumn1Width == null )
					return;

				// Each control gets the new extra width first, and then SetColumnWidth is called
				// again with the base width from UpDownDaysColumns, CanvasPage.Width * value /
				// 400, as in UpDownDaysColumns_ValueChanged.
				m_DateControl.m_dColumn2WidthZusatz = Convert.ToDouble(UpDownDaysColumn1Width.Value);
				m_DateControl.SetColumnWidth( Convert.ToDouble(CanvasPage.Width * UpDownDaysColumns.Value) / 400);
				m_DateControl02.m_dColumn2WidthZusatz = Convert.ToDouble(UpDownDaysColumn1Width.Value);
				m_DateControl02.SetColumnWidth( Convert.ToDouble(CanvasPage.Width * UpDownDaysColumns.Value) / 400);

                SetDateControl();
                SetDateControl02();

                if (m_DateControl.m_bSplit == true)
                {
                    m_DateControl.m_bHasFocus = true;
                    m_DateControl02.m_bHasFocus = false;
                    UpdateControls();
                    m_DateControl.m_bHasFocus = false;
                    m_DateControl02.m_bHasFocus = true;
                    UpdateControls();
                }
                else UpdateControls();
                // The undo entry is taken after both controls and the panel have been refreshed.
                SaveUndoSettings();
            }
			catch (Exception ex)
			{
				MainWindow.AddError( "UpDownDaysColumns_ValueChanged", ex.Message );
			}
		}

	} // End

} // End Namespace
