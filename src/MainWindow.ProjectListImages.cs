/*
 * Lists the saved projects found in the application's isolated user store and manages picture
 * slots on the calendar page. GetExistingProjects fills ComboExistingProjects with one entry per
 * project directory, each with a thumbnail. The open-image handler swaps the picture of the
 * focused MyImageControl and keeps undo copies in numbered step folders under the project. The
 * add-image handler shows the first hidden slot and resets it and every image property control to
 * defaults. The width handler applies UpDownImageWidth to the focused image. The flags
 * m_bUpdateControls and m_bUpdateControlsRunning are shared state: while either blocks, control
 * value changes are not pushed back into the image.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;
using System.Windows.Media.Imaging;
using Designer.Properties;

namespace Designer
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window
	{

		/// <summary>
		/// Selects the last opened project if it is listed, otherwise the first entry. With
		/// bDeleteUndoFolders set, DeleteUndoFolder also runs for every directory that passes the
		/// reserved-name filter.
		/// </summary>
		private void GetExistingProjects(bool bDeleteUndoFolders = false)
		{
			try
			{
				string strLastProject = Settings.Default.LastOpendProject;
				// Stays -1 until a listed directory matches the stored name exactly.
				int nSelectedIndex = -1;

				TextExistingProjects.Text = "Suche Projekte...";
				TextExistingProjects.UpdateLayout();
				// Clearing first stops repeated calls from adding the same projects twice.
				ComboExistingProjects.Items.Clear();

				if (!IsolatedStorageFile.IsEnabled)
				{
					Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Isolierter Speicher für .NET Framework-Anwendungen nicht aktiviert", "", MessageBoxButton.OK, MessageBoxImage.Hand);
					// The combo is left empty and the status text keeps reading "Suche
					// Projekte...".
					return;
				}

				using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
				{
					foreach (string strDir in store.GetDirectoryNames())
					{
						try
						{
							// These top-level names hold shared data, not projects, so they are
							// skipped. Equals is case-sensitive, so a differently cased name is
							// treated as a project.
							if (strDir.Equals("school_holidays") || strDir.Equals("templates_1_1") || strDir.Equals("templates_2_3") || strDir.Equals("templates_3_2") || strDir.Equals("images") || strDir.Equals("templates") || strDir.Equals("thumbs") || strDir.Equals("large_thumbs") || strDir.Equals("undo") || strDir.Equals("clipboard"))
							{
								continue;
							}

							string strSettings = strDir + "/CalendarSettings.xml";
							string strSettingsTemp = strDir + "/CalendarSettingsTemp.xml";

							// A directory counts as a valid project only if it has
							// CalendarSettings.xml. Its thumbnail comes from preview/preview.jpg
							// if present, else the first file in thumbs, else the bundled
							// tkexe.png.
							if (store.FileExists(strSettings))
							{
								ComboBoxItem item = new ComboBoxItem();
								item.Width = 400d;

								StackPanel panel = new StackPanel();
								panel.Orientation = Orientation.Horizontal;

								Image preview = new Image();
								preview.Width = 100d;
								preview.Height = 100d;
								preview.Stretch = Stretch.Uniform;

								bool bHasPreview = false;
								string strPreviewDir = strDir + "/preview";
								if (store.DirectoryExists(strPreviewDir))
								{
									string strPreviewFile = strPreviewDir + "/preview.jpg";
									if (store.FileExists(strPreviewFile))
									{
										try
										{
											using (IsolatedStorageFileStream stream = store.OpenFile(strPreviewFile, FileMode.Open, FileAccess.Read))
											{
												BitmapImage bitmap = new BitmapImage();
												bitmap.DecodePixelWidth = 100;
												// OnLoad makes EndInit read the whole stream, so the
												// bitmap stays usable after the using block disposes
												// the stream. DecodePixelWidth 100 decodes straight
												// at thumbnail size.
												bitmap.CacheOption = BitmapCacheOption.OnLoad;
												bitmap.BeginInit();
												bitmap.StreamSource = stream;
												bitmap.EndInit();
												preview.Source = bitmap;
												bHasPreview = true;
											}
										}
										catch
										{
											// An unreadable preview.jpg is not fatal; control
											// falls through to the thumbs folder.
											bHasPreview = false;
										}
									}
								}

								if (!bHasPreview)
								{
									string strThumbsDir = strDir + "/thumbs";
									if (store.DirectoryExists(strThumbsDir))
									{
										// GetFileNames returns bare names, so the directory is
										// prepended again when opening. This load has no try of
										// its own, so a failure reaches the per-directory catch
										// and the project gets no combo entry.
										string[] thumbs = store.GetFileNames(strThumbsDir + "\\*.*");
										if (thumbs.Length > 0)
										{
											using (IsolatedStorageFileStream stream = store.OpenFile(strThumbsDir + "//" + thumbs[0], FileMode.Open, FileAccess.Read))
											{
												BitmapImage bitmap = new BitmapImage();
												bitmap.DecodePixelWidth = 100;
												bitmap.CacheOption = BitmapCacheOption.OnLoad;
												bitmap.BeginInit();
												bitmap.StreamSource = stream;
												bitmap.EndInit();
												preview.Source = bitmap;
												bHasPreview = true;
											}
										}
									}
								}

								if (!bHasPreview)
								{
									BitmapImage bitmap = new BitmapImage();
									bitmap.DecodePixelWidth = 100;
									bitmap.CacheOption = BitmapCacheOption.OnLoad;
									bitmap.BeginInit();
									// The relative resource path is resolved against this window's
									// base URI.
									bitmap.UriSource = new Uri(System.Windows.Navigation.BaseUriHelper.GetBaseUri(this), "Images\\tkexe.png");
									bitmap.EndInit();
									preview.Source = bitmap;
								}

								panel.Children.Add(preview);

								TextBlock text = new TextBlock();
								text.Width = 300d;
								text.Height = 90d;
								text.Padding = new Thickness(0d, 30d, 0d, 0d);
								text.Text = strDir;
								text.FontSize = 18d;
								text.VerticalAlignment = VerticalAlignment.Center;
								text.Margin = new Thickness(4d);
								panel.Children.Add(text);

								item.Content = panel;
								// Tag carries the directory name, which is the project name, for
								// code that reads the selection.
								item.Tag = strDir;
								item.UpdateLayout();
								ComboExistingProjects.Items.Add(item);

								if (strDir.Equals(strLastProject))
								{
									// Count - 1 is the index of the item just added.
									nSelectedIndex = ComboExistingProjects.Items.Count - 1;
								}
							}
							else if (store.FileExists(strSettingsTemp))
							{
								// Recovery path: the temp settings are copied to the main name and
								// the project gets a text-only entry. Last-project selection is
								// not checked for this entry.
								store.CopyFile(strSettingsTemp, strSettings);
								ComboExistingProjects.Items.Add(new ComboBoxItem { Content = strDir, Tag = strDir });
							}
							else if (Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Fehlerhafte Daten in Projekt [" + strDir + "].\nProjekt löschen?", "", MessageBoxButton.YesNo, MessageBoxImage.Hand) == MessageBoxResult.Yes)
							{
								DeleteProject(strDir);
							}

							if (bDeleteUndoFolders)
							{
								// This runs whichever branch above was taken, including right
								// after DeleteProject.
								DeleteUndoFolder(strDir);
							}
						}
						catch (Exception ex)
						{
							// Catching per directory means one broken project does not stop the
							// rest from being listed.
							Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Fehlerhafte Daten in Projekt [" + strDir + "]\n" + ex.Message);
						}
					}
				}

				if (ComboExistingProjects.Items.Count > 0)
				{
					ExpanderExistingProjects.Visibility = Visibility.Visible;
					BoxOpenProject.Visibility = Visibility.Visible;
					TextExistingProjects.Text = "Vorhandene Projekte";

					if (nSelectedIndex > -1)
					{
						ComboExistingProjects.SelectedIndex = nSelectedIndex;
					}
					else
					{
						ComboExistingProjects.SelectedIndex = 0;
					}

					// Pending dispatcher work is pumped first, then the combo gets an explicit
					// measure and arrange pass at a fixed 200×200 size.
					DoEvents(true);
					ComboExistingProjects.Measure(new Size(200d, 200d));
					ComboExistingProjects.Arrange(new Rect(new Size(200d, 200d)));
				}
				else
				{
					TextExistingProjects.Text = "";
					ExpanderExistingProjects.Visibility = Visibility.Collapsed;
					// With no projects, the open box stays visible only in expert mode.
					BoxOpenProject.Visibility = Settings.Default.IsExperte ? Visibility.Visible : Visibility.Collapsed;
				}
			}
			catch (Exception ex)
			{
				Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "GetExistingProjects:\n" + ex.Message);
			}
		}

		/// <summary>
		/// Replaces the picture in the focused image slot with a file the user picks. The file
		/// previously stored for that slot is moved into the current undo step's folder. The newly
		/// stored file is copied into the next step's folder. SaveUndoSettings runs afterwards.
		/// </summary>
		private void ButtonOpenImage_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				OpenFileDialog dialog = new OpenFileDialog();
				dialog.Multiselect = false;
				dialog.Filter = "Bilddateien (*.jpg;*.jpeg;*.png;*.bmp;*.tif;*.tiff;*.gif)|*.jpg;*.jpeg;*.png;*.bmp;*.tif;*.tiff;*.gif";
				if (Directory.Exists(Settings.Default.Default_OpenImage))
				{
					dialog.InitialDirectory = Settings.Default.Default_OpenImage;
				}

				// ShowDialog returns a nullable bool; false means the user cancelled.
				if (!dialog.ShowDialog().Value)
				{
					return;
				}

				FileInfo fileInfo = new FileInfo(dialog.FileName);
				// The chosen folder is saved so the next dialog opens there.
				Settings.Default.Default_OpenImage = fileInfo.DirectoryName;
				Settings.Default.Save();

				foreach (MyImageControl image in ArrayImages)
				{
					// Only the first focused slot is handled, because every path below ends in
					// break or return. If no slot has focus, nothing changes except the
					// SaveUndoSettings call.
					if (!image.m_bHasFocus)
					{
						continue;
					}

					try
					{
						using (Stream stream = fileInfo.OpenRead())
						{
							BitmapFrame frame = BitmapFrame.Create(stream);
							// Decoding the first frame checks that the file is a readable image.
							// Images under 2 pixels in either direction are rejected.
							if (frame.PixelWidth < 2 || frame.PixelHeight < 2)
							{
								MessageBox.Show("Bild kann nicht geöffnet werden.", "Fehler beim Laden", MessageBoxButton.OK, MessageBoxImage.Hand);
								return;
							}
						}
					}
					catch (Exception ex)
					{
						MessageBox.Show("Bild kann nicht geöffnet werden. Fehlermeldung vom System:\n" + ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Hand);
						return;
					}

					this.Cursor = Cursors.Wait;
					DoEvents(true);

					// The stored name is image_<year>_<month>_<slot>.png. For example, slot 2
					// gives a name ending in "_2.png". The same name is used in images and in the
					// undo folders.
					string strImageName = "image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + image.m_nArrayNr.ToString() + ".png";

					using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
					{
						string strImagesDir = m_strProjectName + "/images/";
						string strUndoDir = m_strProjectName + "/undo/";
						string strStep = "";
						// The step number is zero-padded to four digits: 7 → "0007", 42 → "0042",
						// 123 → "0123". From NR_OF_MAX_UNDO_STEPS up, strStep stays empty and the
						// folder becomes the bare undo directory.
						if (m_nUndoStep < 10)
						{
							strStep = "000" + m_nUndoStep.ToString();
						}
						else if (m_nUndoStep < 100)
						{
							strStep = "00" + m_nUndoStep.ToString();
						}
						else if (m_nUndoStep < 1000)
						{
							strStep = "0" + m_nUndoStep.ToString();
						}
						else if (m_nUndoStep < NR_OF_MAX_UNDO_STEPS)
						{
							strStep = m_nUndoStep.ToString();
						}
						strUndoDir = strUndoDir + strStep + "/";

						if (!store.DirectoryExists(strUndoDir))
						{
							store.CreateDirectory(strUndoDir);
						}

						string strSource = strImagesDir + strImageName;
						string strTarget = strUndoDir + strImageName;
						if (store.FileExists(strSource))
						{
							// Any existing target is deleted first because
							// IsolatedStorageFile.MoveFile throws when the destination exists.
							// Moving, not copying, means the old file is gone from images before
							// SetSource is called with that path.
							if (store.FileExists(strTarget))
							{
								store.DeleteFile(strTarget);
							}
							store.MoveFile(strSource, strTarget);
						}
					}

					string strImagePath = m_strProjectName + "/images/" + strImageName;
					image.SetSource(fileInfo, m_strProjectName, strImagePath);

					// If the image's top edge is at or below the canvas bottom, the size fit and
					// the next-step copy are skipped.
					double dAvailableHeight = CanvasPage.Height - image.m_PosY;
					if (dAvailableHeight <= 0d)
					{
						break;
					}

					// Example: canvas width 800, width 50 %, ratio 2 gives 800·50/100/2 = 200 px.
					// With only 150 px available and the ratio kept, the new width is 150·2 = 300
					// px, which is 300/800·100 = 37.5 %. Setting that value raises
					// UpDownImageWidth_ValueChanged, which applies it when the update flags allow.
					double dImageHeight = CanvasPage.Width * Convert.ToDouble(UpDownImageWidth.Value) / 100d / image.m_dImageSizeRatio;
					if (dAvailableHeight < dImageHeight && image.m_bKeepImageRatio)
					{
						double dNewWidth = dAvailableHeight * image.m_dImageSizeRatio;
						UpDownImageWidth.Value = dNewWidth / CanvasPage.Width * 100d;
					}

					using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
					{
						string strImagesDir = m_strProjectName + "/images/";
						string strUndoDir = m_strProjectName + "/undo/";
						string strStep = "";
						// Same padding as above, but for the following step, so that step holds
						// the image as it is after the change. CopyFile leaves the file in images
						// as the live version.
						int nNextStep = m_nUndoStep + 1;
						if (nNextStep < 10)
						{
							strStep = "000" + nNextStep.ToString();
						}
						else if (nNextStep < 100)
						{
							strStep = "00" + nNextStep.ToString();
						}
						else if (nNextStep < 1000)
						{
							strStep = "0" + nNextStep.ToString();
						}
						else if (nNextStep < NR_OF_MAX_UNDO_STEPS)
						{
							strStep = nNextStep.ToString();
						}
						strUndoDir = strUndoDir + strStep + "/";

						if (!store.DirectoryExists(strUndoDir))
						{
							store.CreateDirectory(strUndoDir);
						}

						string strSource = strImagesDir + strImageName;
						string strTarget = strUndoDir + strImageName;
						if (store.FileExists(strSource))
						{
							if (store.FileExists(strTarget))
							{
								store.DeleteFile(strTarget);
							}
							store.CopyFile(strSource, strTarget);
						}
					}
					break;
				}

				// Runs after the loop on every path that does not return early.
				SaveUndoSettings(false);
				this.Cursor = null;
			}
			catch (Exception ex)
			{
				this.Cursor = null;
				AddError("ButtonOpenImage_Click", ex.Message);
			}
		}

		/// <summary>
		/// Puts the chosen picture into the first hidden slot with default settings. Every property
		/// control is set to its default, and the same value is applied to the image directly.
		/// </summary>
		private void ButtonAddImage_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				OpenFileDialog dialog = new OpenFileDialog();
				dialog.Multiselect = false;
				dialog.Filter = "Bilddateien (*.jpg;*.jpeg;*.png;*.bmp;*.tif;*.tiff;*.gif)|*.jpg;*.jpeg;*.png;*.bmp;*.tif;*.tiff;*.gif";
				if (Directory.Exists(Settings.Default.Default_OpenImage))
				{
					dialog.InitialDirectory = Settings.Default.Default_OpenImage;
				}

				if (!dialog.ShowDialog().Value)
				{
					return;
				}

				// Updates stay off during setup. Each early return below switches them back on, as
				// does the end of the slot setup.
				m_bUpdateControls = false;
				FileInfo fileInfo = new FileInfo(dialog.FileName);
				Settings.Default.Default_OpenImage = fileInfo.DirectoryName;
				Settings.Default.Save();

				try
				{
					using (Stream stream = fileInfo.OpenRead())
					{
						BitmapFrame frame = BitmapFrame.Create(stream);
						if (frame.PixelWidth < 2 || frame.PixelHeight < 2)
						{
							MessageBox.Show("Bild kann nicht geöffnet werden.", "Fehler beim Laden", MessageBoxButton.OK, MessageBoxImage.Hand);
							m_bUpdateControls = true;
							return;
						}
					}
				}
				catch (Exception ex)
				{
					MessageBox.Show("Bild kann nicht geöffnet werden. Fehlermeldung vom System:\n" + ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Hand);
					m_bUpdateControls = true;
					return;
				}

				this.Cursor = Cursors.Wait;
				DoEvents(true);

				// nIndex becomes the position of the first collapsed slot in ArrayImages. The same
				// number goes into the stored file name.
				int nIndex = 0;
				foreach (MyImageControl image in ArrayImages)
				{
					if (image.Visibility.Equals(Visibility.Collapsed))
					{
						break;
					}
					nIndex++;
				}

				// All other objects are deactivated before the new slot is given m_bHasFocus.
				DeactivateAllObjects();

				if ((MyImageControl)ArrayImages.GetValue(nIndex) != null)
				{
					MyImageControl image = (MyImageControl)ArrayImages.GetValue(nIndex);
					image.Visibility = Visibility.Visible;
					image.m_bHasFocus = true;

					string strImagePath = m_strProjectName + "/images/image_" + m_nYear.ToString() + "_" + m_nMonth.ToString() + "_" + nIndex.ToString() + ".png";
					image.m_bKeepImageRatio = true;
					image.m_nImageZoom = image.m_nImageZoomMoveH = image.m_nImageZoomMoveV = 0;
					SliderImageZoom.Value = SliderImageZoomMoveH.Value = SliderImageZoomMoveV.Value = 0d;
					ImageZoomMoveH.Visibility = ImageZoomMoveV.Visibility = Visibility.Collapsed;
					image.SetSource(fileInfo, m_strProjectName, strImagePath);

					// While this flag is true, UpDownImageWidth_ValueChanged returns at once. The
					// control assignments below therefore do not reapply themselves; each value is
					// passed to the image explicitly.
					m_bUpdateControlsRunning = true;

					// The start width is 80 % of the canvas height times the ratio, as a
					// percentage of the canvas width, capped at 50. Example: canvas 800×600, ratio
					// 1.5 gives 600·0.8·1.5/800·100 = 90, which is capped to 50.
					double dWidth = CanvasPage.Height * 0.8 * image.m_dImageSizeRatio / CanvasPage.Width * 100d;
					if (dWidth > 50d)
					{
						dWidth = 50d;
					}
					UpDownImageWidth.Value = image.m_WidthRel = dWidth;
					image.SetWidth(Convert.ToDouble(UpDownImageWidth.Value));

					CheckImageCenterX.IsChecked = CheckImageCenterY.IsChecked = false;
					image.m_bCenterX = image.m_bCenterY = false;

					// The start position is 0 % from the left and 20 % from the top, converted to
					// pixels. A 600 px high canvas puts the top at 120.
					UpDownImagePosX.Value = image.m_PosXRel = 0d;
					image.m_PosX = CanvasPage.Width * Convert.ToDouble(UpDownImagePosX.Value) / 100d;
					Canvas.SetLeft(image, image.m_PosX);

					UpDownImagePosY.Value = image.m_PosYRel = 20d;
					image.m_PosY = CanvasPage.Height * Convert.ToDouble(UpDownImagePosY.Value) / 100d;
					Canvas.SetTop(image, image.m_PosY);

					UpDownImageRotationZ.Value = 0d;
					image.SetProjectionZ(Convert.ToDouble(UpDownImageRotationZ.Value), true);

					CheckImageKeepRatio.IsChecked = true;
					image.SetKeepImageRatio(true);

					CheckImageSkew.IsChecked = false;
					image.ShowSkew(false);
					UpDownImageSkewX.Value = 0d;
					image.SetSkewX(Convert.ToDouble(UpDownImageSkewX.Value), true);
					UpDownImageSkewY.Value = 0d;
					image.SetSkewY(Convert.ToDouble(UpDownImageSkewY.Value), true);

					CheckImageBorderNONE.IsChecked = true;
					CheckImageBorder.IsChecked = false;
					image.ShowStroke(false, true);
					UpDownImageBorderThickness.Value = 10d;
					image.SetStrokeThickness(Convert.ToDouble(UpDownImageBorderThickness.Value), true);
					UpDownImageBorderDistance.Value = 0d;
					image.SetStrokeDistance(Convert.ToDouble(UpDownImageBorderDistance.Value), true);
					UpDownImageBorderRadius.Value = 0d;
					image.SetStrokeRadius(Convert.ToDouble(UpDownImageBorderRadius.Value), true);
					ColorPickerImageBorder.Background = new SolidColorBrush(Colors.Gray);
					image.SetStrokeColor(Colors.Gray);

					CheckImageCornerRadius.IsChecked = false;
					image.ShowRoundedCorners(false);
					SliderImageCornerRadius.Value = 20d;
					image.SetRoundedCorners(Convert.ToDouble(SliderImageCornerRadius.Value), true);

					CheckImageEffektShadow.IsChecked = false;
					image.ShowShadow(false, true);
					UpDownImageEffektShadowDepth.Value = 20d;
					image.SetShadowDepth(Convert.ToDouble(UpDownImageEffektShadowDepth.Value));
					UpDownImageEffektBlurRadius.Value = 0d;
					image.SetShadowBlurRadius(Convert.ToDouble(UpDownImageEffektBlurRadius.Value));
					UpDownImageEffektDirection.Value = 45d;
					image.SetShadowDirection(Convert.ToDouble(UpDownImageEffektDirection.Value));
					ColorPickerImageEffekt.Background = new SolidColorBrush(Colors.Gray);
					image.SetShadowColor(Colors.Gray);

					CheckImageEffektFrame.IsChecked = false;
					ListImageFramesThumbs.SelectedIndex = 0;
					UpDownImageFrameDistance.Value = 0d;
					image.ShowFrame(false, 0d, "Frames/001.png", false);

					CheckImageMirror.IsChecked = false;
					image.ShowMirror(false, true);
					UpDownImageMirrorAngle.Value = 0d;
					image.SetMirrorAngle(Convert.ToDouble(UpDownImageMirrorAngle.Value));
					UpDownImageMirrorHeight.Value = 100d;
					image.SetMirrorHeight(Convert.ToDouble(UpDownImageMirrorHeight.Value));
					UpDownImageMirrorDistance.Value = 10d;
					image.SetMirrorDistance(Convert.ToDouble(UpDownImageMirrorDistance.Value));
					UpDownImageMirrorStrength.Value = 50d;
					image.SetMirrorStrength(Convert.ToDouble(UpDownImageMirrorStrength.Value));
					UpDownImageMirrorGradientStop01.Value = 50d;
					image.SetMirrorGradientStop01(Convert.ToDouble(UpDownImageMirrorGradientStop01.Value));
					UpDownImageMirrorGradientStop02.Value = 100d;
					image.SetMirrorGradientStop02(Convert.ToDouble(UpDownImageMirrorGradientStop02.Value));

					// Cropping mode is taken from whichever crop radio buttons are checked.
					image.m_bIsCroppingFree = RadioCropImage_Free.IsChecked.Value;
					image.m_bIsCroppingEllipse = RadioCropImage_Ellipse.IsChecked.Value;
					image.m_bIsCroppingRect = RadioCropImage_Rect.IsChecked.Value;

					// The new slot is raised to the front, and its Z index is shown in the info
					// text.
					BringObject2Front(image.m_nZIndex);
					InfoObjectZIndex.Text = "Z-Index: " + image.m_nZIndex.ToString();

					m_bUpdateControlsRunning = false;
					m_bUpdateControls = true;

					// For GIF files, SetSource is called a second time after a layout pass and
					// DoEvents.
					if (fileInfo.Extension.ToLower().Equals(".gif"))
					{
						image.UpdateLayout();
						DoEvents(true);
						image.SetSource(fileInfo, m_strProjectName, strImagePath);
					}
				}

				// Also runs when no slot was shown.
				UpdateActivation(true);
				GetAvailableIS();
				this.Cursor = null;
			}
			catch (Exception ex)
			{
				this.Cursor = null;
				AddError("ButtonAddImage_Click", ex.Message);
			}
		}

		/// <summary>
		/// Applies the entered width, as a percentage of the canvas width, to the focused image. It
		/// returns early during window initialization, when controls may still be null, and while
		/// either update flag blocks changes.
		/// </summary>
		private void UpDownImageWidth_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			if (CanvasPage == null || UpDownImageWidth == null || !m_bUpdateControls || m_bUpdateControlsRunning)
			{
				return;
			}

			// An empty entry arrives as null. Restoring the old value changes the control again,
			// so this handler runs once more with a non-null value.
			if (e.NewValue == null)
			{
				Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, "Bitte gültigen Wert eingeben", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand);
				UpDownImageWidth.Value = Convert.ToDouble(e.OldValue);
				return;
			}

			try
			{
				foreach (MyImageControl image in ArrayImages)
				{
					if (image == null)
					{
						// A null slot ends the whole loop, not just that entry.
						return;
					}

					if (image.m_bHasFocus)
					{
						// The percentage is stored in m_WidthRel before SetWidth applies it.
						// Controls and undo state are then refreshed, for the first focused slot
						// only.
						image.m_WidthRel = Convert.ToDouble(UpDownImageWidth.Value);
						image.SetWidth(Convert.ToDouble(UpDownImageWidth.Value));
						UpdateControls();
						SaveUndoSettings(false);
						break;
					}
				}
			}
			catch (Exception ex)
			{
				AddError("UpDownImageWidth_ValueChanged", ex.Message);
			}
		}
	}
}
