/*
 * Derives the editor page's aspect ratio and on-screen canvas size from the size and format
 * controls of the current product type, then adjusts the order form's tabs, labels, grid rows,
 * binding controls and paper choices to match. GetPageSizeTemplate writes m_strPageSize and
 * m_strPageRatio, and UpdateOrderSettings reads both, so the order form reflects a new size only
 * after the template method has run. A new-calendar button resets the product type to 0, and it
 * swaps its image and text panels on hover.
 */
namespace Designer
{
	using System;
	using System.ComponentModel;
	using System.IO.Compression;
	using System.Net.Mail;
	using System.Runtime.CompilerServices;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Interop;
	using System.Xml.Serialization;
	public partial class MainWindow : Window
	{
		/// <summary>
		/// Sets m_strPageSize and m_strPageRatio from the controls that belong to m_nProductType,
		/// shows or hides the matching format panel, and sizes the page canvas, background
		/// rectangle and border from the ratio. A branch that is not reached leaves its fields as
		/// they were. For product type 11, or for a type below 9 with none of the three format
		/// radios checked, productSize stays empty and m_strPageRatio keeps its earlier value.
		/// </summary>
		private void GetPageSizeTemplate()
		{
			try
			{
				// productFormat is the selected index of the size's format combo. 0 and 1 pick the
				// two ratio tables below, and -1 marks a custom size so that neither table
				// matches.
				int productFormat = 0;
				string productSize = "";
				// Types below 9 share one set of size controls. m_bIsBoxCalendar chooses between
				// the box combo and the inch, DIN or custom radios.
				if (this.m_nProductType < 9)
				{
					if (!this.m_bIsBoxCalendar)
					{
						if (this.RadioFormateInch.IsChecked.Value)
						{
							productSize = (this.ComboProductSizes.SelectedItem as ComboBoxItem).Content.ToString();
							this.m_strPageSize = productSize;
							productFormat = this.ComboProductFormat.SelectedIndex;
						}
						else if (this.RadioFormateDIN.IsChecked.Value)
						{
							productSize = (this.ComboProductSizesDIN.SelectedItem as ComboBoxItem).Content.ToString();
							this.m_strPageSize = productSize;
							productFormat = this.ComboProductFormat.SelectedIndex;
						}
						else if (this.RadioFormateCustomer.IsChecked.Value)
						{
							// Custom sizes take their ratio from height/width with 1.9 and 1.1
							// thresholds, checking the taller cases first. For example, 100 wide
							// by 210 high gives 2.1, so "1_2". 100 by 150 gives "2_3". 150 by 100
							// fails both tall tests and then gives "3_2". 100 by 105 matches
							// nothing and falls to "1_1". A zero width makes the double division
							// infinite, which lands on "1_2". Both sides zero give NaN, which
							// fails every test and yields "1_1".
							double produktBreiteCustom = Convert.ToDouble(this.UpDown_CustomerFormat_Width.Value);
							double produktHoheCustom = Convert.ToDouble(this.UpDown_CustomerFormat_Height.Value);
							if ((produktHoheCustom / produktBreiteCustom) > 1.9)
								this.m_strPageRatio = "1_2";
							else if ((produktHoheCustom / produktBreiteCustom) > 1.1)
								this.m_strPageRatio = "2_3";
							else if ((produktBreiteCustom / produktHoheCustom) > 1.9)
								this.m_strPageRatio = "2_1";
							else if ((produktBreiteCustom / produktHoheCustom) > 1.1)
								this.m_strPageRatio = "3_2";
							else
								this.m_strPageRatio = "1_1";
							// The size string built here ends in " mm", so it never equals any
							// fixed size checked below, and the ratio just set survives.
							this.m_strPageSize = productSize = produktBreiteCustom.ToString() + "x" + produktHoheCustom.ToString() + " mm";
							productFormat = -1;//Customer-Format
						}
					}
					else
					{
						this.m_strPageSize = productSize = (this.ComboProductSizes_BoxCalendar.SelectedItem as ComboBoxItem).Content.ToString();
						productFormat = this.ComboProductFormat_BoxCalendar.SelectedIndex;
					}
				}
				else if (this.m_nProductType.Equals((byte)20))
				{
					this.m_strPageSize = productSize = (this.ComboProductSizesCountdownCalendar.SelectedItem as ComboBoxItem).Content.ToString();
					productFormat = this.ComboProductFormatCountdownCalendar.SelectedIndex;
				}
				else if (this.m_nProductType.Equals((byte)10))
				{
					if (this.RadioCollage_CustomerSize.IsChecked.Value)
					{
						// A custom collage stores "customer" as both size and ratio. The switch
						// further down has no case for it, so the page falls back to 400 by 400.
						this.m_strPageRatio = (this.m_strPageSize = productSize = "customer");
					}
					else
					{
						this.m_strPageSize = productSize = (this.ComboProductSizesCollage.SelectedItem as ComboBoxItem).Content.ToString();
						productFormat = this.ComboProductFormatCollage.SelectedIndex;
					}
				}
				else if (this.m_nProductType.Equals((byte)12))
				{
					this.m_strPageSize = productSize = (this.ComboProductSizesGreetingCard.SelectedItem as ComboBoxItem).Content.ToString();
					productFormat = this.ComboProductFormatGreetingCard.SelectedIndex;
				}
				// Square sizes map to "1_1" whatever the format index. Other fixed sizes need
				// productFormat 0 or 1, and a size missing from both lists keeps the previous
				// ratio. For example, "13x45" with format 1 gives "3_1".
				if (productSize.Equals("10x10"))
					this.m_strPageRatio = "1_1";
				else if (productSize.Equals("13x13"))
					this.m_strPageRatio = "1_1";
				else if (productSize.Equals("15x15"))
					this.m_strPageRatio = "1_1";
				else if (productSize.Equals("30x30"))
					this.m_strPageRatio = "1_1";
				else if (productSize.Equals("61x61"))
					this.m_strPageRatio = "1_1";
				else if (productFormat == 0)
				{
					// Format 0 puts the shorter side first, so "10x15" gives "2_3" and "13x30"
					// gives "1_2".
					if (productSize.Equals("10x15"))
						this.m_strPageRatio = "2_3";
					else if (productSize.Equals("13x18"))
						this.m_strPageRatio = "2_3";
					else if (productSize.Equals("13x19"))
						this.m_strPageRatio = "2_3";
					else if (productSize.Equals("15x23"))
						this.m_strPageRatio = "2_3";
					else if (productSize.Equals("20x30"))
						this.m_strPageRatio = "2_3";
					else if (productSize.Equals("13x30"))
						this.m_strPageRatio = "1_2";
					else if (productSize.Equals("13x45"))
						this.m_strPageRatio = "1_3";
					else if (productSize.Equals("15x45"))
						this.m_strPageRatio = "1_3";
					else if (productSize.Equals("30x45"))
						this.m_strPageRatio = "2_3";
					else if (productSize.Equals("41x61"))
						this.m_strPageRatio = "2_3";
					else if (productSize.Equals("10x20"))
						this.m_strPageRatio = "1_2";
					else if (productSize.Equals("15x30"))
						this.m_strPageRatio = "1_2";
					else if (productSize.Equals("30x61"))
						this.m_strPageRatio = "1_2";
					else if (productSize.Equals("A4"))
						this.m_strPageRatio = "2_3";
					else if (productSize.Equals("A3"))
						this.m_strPageRatio = "2_3";
				}
				else if (productFormat == 1)
				{
					// Format 1 turns the same ratios round, so "10x15" becomes "3_2" and "15x45"
					// becomes "3_1".
					if (productSize.Equals("10x15"))
						this.m_strPageRatio = "3_2";
					else if (productSize.Equals("13x18"))
						this.m_strPageRatio = "3_2";
					else if (productSize.Equals("13x19"))
						this.m_strPageRatio = "3_2";
					else if (productSize.Equals("15x23"))
						this.m_strPageRatio = "3_2";
					else if (productSize.Equals("20x30"))
						this.m_strPageRatio = "3_2";
					else if (productSize.Equals("13x30"))
						this.m_strPageRatio = "2_1";
					else if (productSize.Equals("13x45"))
						this.m_strPageRatio = "3_1";
					else if (productSize.Equals("15x45"))
						this.m_strPageRatio = "3_1";
					else if (productSize.Equals("30x45"))
						this.m_strPageRatio = "3_2";
					else if (productSize.Equals("41x61"))
						this.m_strPageRatio = "3_2";
					else if (productSize.Equals("10x20"))
						this.m_strPageRatio = "2_1";
					else if (productSize.Equals("15x30"))
						this.m_strPageRatio = "2_1";
					else if (productSize.Equals("30x61"))
						this.m_strPageRatio = "2_1";
					else if (productSize.Equals("A4"))
						this.m_strPageRatio = "3_2";
					else if (productSize.Equals("A3"))
						this.m_strPageRatio = "3_2";
				}
				// The format panel is hidden for custom and square sizes in the below-9 group, for
				// square countdown pages, and for square or custom collages. Types 11 and 12 leave
				// every panel untouched.
				if (this.m_nProductType < 9)
				{
					if (this.RadioFormateCustomer.IsChecked.Value)
						this.PanelTemplatesFormats.Visibility = Visibility.Collapsed;
					else if (this.m_strPageRatio.Equals("1_1"))
						this.PanelTemplatesFormats.Visibility = Visibility.Collapsed;
					else
						this.PanelTemplatesFormats.Visibility = Visibility.Visible;
				}
				else if (this.m_nProductType.Equals((byte)20))
				{
					if (this.m_strPageRatio.Equals("1_1"))
						this.PanelTemplatesFormatsCountdownCalendar.Visibility = Visibility.Collapsed;
					else
						this.PanelTemplatesFormatsCountdownCalendar.Visibility = Visibility.Visible;
				}
				else if (this.m_nProductType.Equals((byte)10) && (this.m_strPageRatio.Equals("1_1") || this.RadioCollage_CustomerSize.IsChecked.Value))
					this.PanelTemplatesFormatsCollage.Visibility = Visibility.Collapsed;
				else if (this.m_nProductType.Equals((byte)10))
					this.PanelTemplatesFormatsCollage.Visibility = Visibility.Visible;
				// The defaults of 400 and 1.0 apply when m_strPageRatio matches no case, such as
				// "customer". Each case fixes the canvas height and a width/height factor. For
				// example, "2_3" gives 600 high by about 400 wide, "1_3" gives 880 high by 264
				// wide, and "3_1" gives 400 high by 1200 wide.
				double pageHeight = 400.0;
				double pageRatio = 1.0;
				switch (this.m_strPageRatio)
				{
					case "2_3":
						pageHeight = 600.0;
						pageRatio = 0.66666666666666663;
						break;
					case "3_2":
						pageHeight = 460.0;
						pageRatio = 1.5;
						break;
					case "1_2":
						pageHeight = 760.0;
						pageRatio = 0.5;
						break;
					case "2_1":
						pageHeight = 460.0;
						pageRatio = 2.0;
						break;
					case "1_3":
						pageHeight = 880.0;
						pageRatio = 0.29999999999999999;
						break;
					case "3_1":
						pageHeight = 400.0;
						pageRatio = 3.0;
						break;
					case "1_1":
						pageHeight = 500.0;
						pageRatio = 1.0;
						break;
				}
				// Height is written first because the width below is computed from
				// m_sizePage.Height.
				this.m_RectangleBG.Height = this.m_sizePage.Height = this.CanvasPage.Height = pageHeight;
				// Product type 12 with card type 1 or 3 doubles only the width, so a "2_3" page
				// becomes 600 high by 800 wide.
				if (this.m_nProductType.Equals((byte)12) && (this.m_nCardType.Equals((byte)1) || this.m_nCardType.Equals((byte)3)))
					pageRatio *= 2.0;
				this.m_RectangleBG.Width = this.m_BG_Border.Width = this.m_sizePage.Width = this.CanvasPage.Width = this.m_sizePage.Height * pageRatio;
			}
			catch (Exception ex)
			{
				// Any exception is reported through AddError under this method's name, including
				// the NullReferenceException raised when a size combo has no ComboBoxItem
				// selected. Assignments made before the failure stay in place.
				AddError("GetPageSizeTemplate", ex.Message);
			}
		}
		/// <summary>
		/// Reconfigures the order tabs, product labels, GridOrderData row heights, binding controls
		/// and paper entries for m_nProductType, using m_strPageSize and m_strPageRatio as last
		/// set. Types 10, 12, 11 and 20 have their own branches. Every other value, including the
		/// types below 9, takes the last branch. Whatever the branch, TextProductSize ends up
		/// showing m_strPageSize, which for a custom size includes the " mm" suffix.
		/// </summary>
		private void UpdateOrderSettings()
		{
			string strBindungUse;
			if (this.m_nProductType.Equals((byte)10))
			{
				this.TabItemZeitraum.Visibility = Visibility.Visible;
				this.TabItemZeitraum.Header = "1. Seiten";
				this.TabItemAnschrift.Header = "2. Anschrift";
				this.TabOrderUpload.Header = "3. Bestellung";
				this.TextProductType.Text = "Fotocollage ";
				this.TextPriceProductsType.Text = "Fotocollage";
				// Row 3 is opened to 30 for type 10 and closed in the 12, 11 and 20 branches. The
				// last branch opens it only for type 2 sizes that allow binding.
				this.GridOrderData.RowDefinitions[3].Height = new GridLength(30.0);
				strBindungUse = (this.ComboBindungUse.SelectedItem as ComboBoxItem).Content.ToString();
				// The binding colour text and combo are shown unless the selected binding reads
				// "keine".
				this.TextBindungFarbe.Visibility = (this.ComboBindungFarbe.Visibility = (strBindungUse.Equals("keine") ? Visibility.Collapsed : Visibility.Visible));
				this.RadioWandkalender.Visibility = (this.RadioTischkalender.Visibility = (this.CheckFolie.Visibility = Visibility.Collapsed));
				this.ComboBindungUse_Left.Visibility = Visibility.Visible;
				bool bAllowPapierArtLustersAndPearls = true;
				// The largest sizes, 41x61 in either orientation and 61x61, drop the silk and
				// pearl entries and switch the glossy and lustre tooltips to the alternate print
				// text.
				if (this.m_strPageSize.Equals("41x61") || this.m_strPageSize.Equals("61x41"))
					bAllowPapierArtLustersAndPearls = false;
				else if (this.m_strPageSize.Equals("61x61"))
					bAllowPapierArtLustersAndPearls = false;
				this.ItemPaperGlossy.Visibility = (this.ItemPaperLustre.Visibility = Visibility.Visible);
				if (bAllowPapierArtLustersAndPearls)
				{
					this.ToolTipGlossy.Text = "Ausbelichtung auf Fujicolor Supreme High Definition glossy";
					this.ToolTipLustre.Text = "Ausbelichtung auf Fujicolor Supreme High Definition lustre";
				}
				else
				{
					this.ToolTipGlossy.Text = "Druck auf Océ Fotopapier hochglanz 260g/m²";
					this.ToolTipLustre.Text = "Druck auf Océ Fotopapier seidenmatt 260g/m²";
				}
				this.ItemPaperSilk.Visibility = (this.ItemPaperPearl.Visibility = (bAllowPapierArtLustersAndPearls ? Visibility.Visible : Visibility.Collapsed));
				// With those entries hidden, any selection above index 1 is moved back to 0, so
				// only the first two entries can stay chosen.
				if (!bAllowPapierArtLustersAndPearls && this.ComboPaper.SelectedIndex > 1)
					this.ComboPaper.SelectedIndex = 0;
				this.ItemPaperKarton230.Visibility = Visibility.Collapsed;
				this.ItemPaperKarton305.Visibility = Visibility.Collapsed;
				// Velvet is offered when the size text contains "30" anywhere, as in "20x30" or
				// "30x45", but not in "15x23".
				this.ItemPaperVelvet.Visibility = (this.m_strPageSize.Contains("30") ? Visibility.Visible : Visibility.Collapsed);
				if (this.ComboPaper.SelectedIndex > 3)
					this.ComboPaper.SelectedIndex = 0;
				this.ComboPaper.Visibility = Visibility.Visible;
				this.TextPaperAlbum.Visibility = Visibility.Collapsed;
				// Rows 1, 5 and 6 are collapsed for collages, as in the card and plastic-card
				// branches.
				this.GridOrderData.RowDefinitions[1].Height = new GridLength(0.0);
				this.GridOrderData.RowDefinitions[5].Height = new GridLength(0.0);
				this.GridOrderData.RowDefinitions[6].Height = new GridLength(0.0);
			}
			else if (this.m_nProductType.Equals((byte)12))
			{
				this.TabItemZeitraum.Visibility = Visibility.Collapsed;
				this.TabItemAnschrift.Header = "1. Anschrift";
				this.TabOrderUpload.Header = "2. Bestellung";
				// Card types 0 to 3 each set a matching label. Any other value leaves the previous
				// label text.
				switch (this.m_nCardType)
				{
					case 0:
						this.TextProductType.Text = "Grußkarte einseitig ";
						this.TextPriceProductsType.Text = "Grußkarte einseitig ";
						break;
					case 1:
						this.TextProductType.Text = "Klappkarte einseitig ";
						this.TextPriceProductsType.Text = "Klappkarte einseitig ";
						break;
					case 2:
						this.TextProductType.Text = "Grußkarte zweiseitig ";
						this.TextPriceProductsType.Text = "Grußkarte zweiseitig ";
						break;
					case 3:
						this.TextProductType.Text = "Klappkarte zweiseitig ";
						this.TextPriceProductsType.Text = "Klappkarte zweiseitig ";
						break;
				}
				// The first tab is collapsed for cards, so the address tab is selected directly.
				this.TabItemAnschrift.IsSelected = true;
				this.GridOrderData.RowDefinitions[3].Height = new GridLength(0.0);
				this.TextBindungFarbe.Visibility = (this.ComboBindungFarbe.Visibility = Visibility.Collapsed);
				this.CheckFolie.Visibility = Visibility.Collapsed;
				this.RadioWandkalender.Visibility = (this.RadioTischkalender.Visibility = Visibility.Collapsed);
				// Only card types 0 and 1 show the four photo papers. Types 2 and 3 hide them and
				// are forced to index 4 just below.
				this.ItemPaperGlossy.Visibility = (this.ItemPaperLustre.Visibility = (this.ItemPaperSilk.Visibility = (this.ItemPaperPearl.Visibility = ((this.m_nCardType.Equals((byte)0) || this.m_nCardType.Equals((byte)1)) ? Visibility.Visible : Visibility.Collapsed))));
				this.ToolTipGlossy.Text = "Ausbelichtung auf Fujicolor Supreme High Definition glossy";
				this.ToolTipLustre.Text = "Ausbelichtung auf Fujicolor Supreme High Definition lustre";
				this.ComboPaper.Visibility = Visibility.Visible;
				this.TextPaperAlbum.Visibility = Visibility.Collapsed;
				this.ItemPaperKarton230.Visibility = Visibility.Visible;
				this.ItemPaperKarton305.Visibility = Visibility.Visible;
				this.ItemPaperVelvet.Visibility = Visibility.Collapsed;
				// Index 5 is moved to 4 for every card type.
				if (this.ComboPaper.SelectedIndex.Equals(5))
					this.ComboPaper.SelectedIndex = 4;
				if (this.m_nCardType.Equals((byte)2) || this.m_nCardType.Equals((byte)3))
					this.ComboPaper.SelectedIndex = 4;
				this.GridOrderData.RowDefinitions[1].Height = new GridLength(0.0);
				this.GridOrderData.RowDefinitions[5].Height = new GridLength(0.0);
				this.GridOrderData.RowDefinitions[6].Height = new GridLength(0.0);
			}
			else if (this.m_nProductType.Equals((byte)11))
			{
				this.TabItemZeitraum.Visibility = Visibility.Collapsed;
				this.TabItemAnschrift.Header = "1. Anschrift";
				this.TabOrderUpload.Header = "2. Bestellung";
				this.TextProductType.Text = "Plastikkarte ";
				this.TextPriceProductsType.Text = "Plastikkarte";
				this.TabItemAnschrift.IsSelected = true;
				this.GridOrderData.RowDefinitions[3].Height = new GridLength(0.0);
				this.TextBindungFarbe.Visibility = (this.ComboBindungFarbe.Visibility = Visibility.Collapsed);
				this.CheckFolie.Visibility = Visibility.Collapsed;
				this.RadioWandkalender.Visibility = (this.RadioTischkalender.Visibility = Visibility.Collapsed);
				this.ComboPaper.Visibility = (this.TextComboPaper.Visibility = (this.TextPaperAlbum.Visibility = Visibility.Collapsed));
				this.GridOrderData.RowDefinitions[1].Height = new GridLength(0.0);
				this.GridOrderData.RowDefinitions[5].Height = new GridLength(0.0);
				this.GridOrderData.RowDefinitions[6].Height = new GridLength(0.0);
			}
			else if (this.m_nProductType.Equals((byte)20))
			{
				this.TabItemZeitraum.Visibility = Visibility.Collapsed;
				this.TabItemAnschrift.Header = "1. Anschrift";
				this.TabOrderUpload.Header = "2. Bestellung";
				this.TextProductType.Text = "Countdown-Kalender ";
				this.TextPriceProductsType.Text = "Kalender";
				this.TabItemAnschrift.IsSelected = true;
				this.GridOrderData.RowDefinitions[3].Height = new GridLength(0.0);
				this.TextBindungFarbe.Visibility = (this.ComboBindungFarbe.Visibility = Visibility.Visible);
				this.CheckFolie.Visibility = Visibility.Visible;
				this.RadioWandkalender.Visibility = (this.RadioTischkalender.Visibility = Visibility.Collapsed);
				this.GridOrderData.RowDefinitions[1].Height = new GridLength(30.0);
				// These two visibilities follow the premium and eco selection as it stands before
				// premium is forced further down.
				this.ComboPaper.Visibility = (this.ComboItemCalendarPremium.IsSelected ? Visibility.Visible : Visibility.Collapsed);
				this.TextPaperAlbum.Visibility = (this.ComboItemCalendarEco.IsSelected ? Visibility.Visible : Visibility.Collapsed);
				this.ItemPaperGlossy.Visibility = (this.ItemPaperLustre.Visibility = (this.ItemPaperSilk.Visibility = (this.ItemPaperPearl.Visibility = Visibility.Visible)));
				this.ToolTipGlossy.Text = "Ausbelichtung auf Fujicolor Supreme High Definition glossy";
				this.ToolTipLustre.Text = "Ausbelichtung auf Fujicolor Supreme High Definition lustre";
				// Indices 4 and 5 are not kept for countdown calendars, and index 6 is kept only
				// for sizes containing "30".
				if (this.ComboPaper.SelectedIndex.Equals(4) || this.ComboPaper.SelectedIndex.Equals(5))
					this.ComboPaper.SelectedIndex = 0;
				this.ItemPaperKarton230.Visibility = Visibility.Collapsed;
				this.ItemPaperKarton305.Visibility = Visibility.Collapsed;
				if (!this.m_strPageSize.Contains("30") && this.ComboPaper.SelectedIndex.Equals(6))
					this.ComboPaper.SelectedIndex = 0;
				this.ItemPaperVelvet.Visibility = (this.m_strPageSize.Contains("30") ? Visibility.Visible : Visibility.Collapsed);
				this.GridOrderData.RowDefinitions[5].Height = new GridLength(0.0);
				this.GridOrderData.RowDefinitions[6].Height = new GridLength(0.0);
				// Only the 20x30, 30x20 and 30x30 countdown sizes show the eco entry and enable
				// ComboCalendarPremiumEco. Premium is selected in every case.
				bool twoParts = false;
				if (this.m_strPageSize.Equals("20x30") || this.m_strPageSize.Equals("30x20") || this.m_strPageSize.Equals("30x30"))
					twoParts = true;
				this.GridOrderData.RowDefinitions[1].Height = new GridLength(30.0);
				this.ComboItemCalendarPremium.IsSelected = true;
				this.ComboItemCalendarEco.Visibility = (twoParts ? Visibility.Visible : Visibility.Collapsed);
				this.ComboCalendarPremiumEco.IsEnabled = twoParts;
				this.CheckBind2Parts.Visibility = Visibility.Collapsed;
			}
			else
			{
				// Every remaining product type lands here. m_bIsBoxCalendar picks the product
				// label and decides whether rows 5 and 6 open to 30.
				this.TabItemZeitraum.Visibility = Visibility.Visible;
				this.TabItemZeitraum.Header = "1. Zeitraum";
				this.TabItemAnschrift.Header = "2. Anschrift";
				this.TabOrderUpload.Header = "3. Bestellung";
				this.TextProductType.Text = (this.m_bIsBoxCalendar ? "Rahmenbox-Kalender " : "Fotokalender ");
				this.TextPriceProductsType.Text = "Kalender";
				this.GridOrderData.RowDefinitions[5].Height = (this.m_bIsBoxCalendar ? new GridLength(30.0) : new GridLength(0.0));
				this.GridOrderData.RowDefinitions[6].Height = (this.m_bIsBoxCalendar ? new GridLength(30.0) : new GridLength(0.0));
				this.RadioWandkalender.Visibility = (this.CheckFolie.Visibility = (this.m_bIsBoxCalendar ? Visibility.Collapsed : Visibility.Visible));
				this.ComboBindungUse_Left.Visibility = Visibility.Collapsed;
				strBindungUse = (this.ComboBindungUse.SelectedItem as ComboBoxItem).Content.ToString();
				// Each size sets five flags. bindungFarbe1 allows RadioWandkalender and
				// RadioTischkalender, paperArtGlossy shows CheckFolie, and paperArtLusterAndPearl
				// keeps silk and pearl with the first tooltip text. twoParts2 enables the
				// premium/eco choice, and buch shows the binding colour and row 4. Sizes not
				// listed keep the defaults, so only paperArtGlossy and paperArtLusterAndPearl stay
				// true.
				bool bindungFarbe1 = false;
				bool paperArtGlossy = true;
				bool paperArtLusterAndPearl = true;
				bool twoParts2 = false;
				bool buch = false;
				if (this.m_strPageSize.Equals("10x10"))
				{
					bindungFarbe1 = true;
					buch = true;
				}
				else if (this.m_strPageSize.Equals("10x15") || this.m_strPageSize.Equals("15x10"))
				{
					bindungFarbe1 = true;
					buch = true;
				}
				else if (this.m_strPageSize.Equals("15x15"))
				{
					bindungFarbe1 = true;
					buch = true;
				}
				else if (this.m_strPageSize.Equals("15x30") || this.m_strPageSize.Equals("30x15"))
				{
					twoParts2 = true;
					buch = true;
				}
				else if (this.m_strPageSize.Equals("20x30") || this.m_strPageSize.Equals("30x20"))
				{
					twoParts2 = true;
					buch = true;
				}
				else if (this.m_strPageSize.Equals("30x30"))
				{
					twoParts2 = true;
					buch = true;
				}
				else if (this.m_strPageSize.Equals("20x10") || this.m_strPageSize.Equals("10x20"))
				{
					// For 20x10 and 10x20 the radios are allowed only when the ratio is "2_1", as
					// for "10x20" chosen with format 1.
					bindungFarbe1 = this.m_strPageRatio.Equals("2_1");
					buch = true;
				}
				else if (this.m_strPageSize.Equals("13x13"))
				{
					bindungFarbe1 = true;
					buch = true;
				}
				else if (this.m_strPageSize.Equals("13x19") || this.m_strPageSize.Equals("19x13"))
				{
					bindungFarbe1 = true;
					buch = true;
				}
				else if (this.m_strPageSize.Equals("13x30") || this.m_strPageSize.Equals("30x13"))
				{
					bindungFarbe1 = true;
					buch = true;
				}
				else if (this.m_strPageSize.Equals("13x45") || this.m_strPageSize.Equals("45x13"))
				{
					paperArtGlossy = false;
					buch = true;
				}
				else if (this.m_strPageSize.Equals("15x45") || this.m_strPageSize.Equals("45x15"))
				{
					paperArtGlossy = false;
					buch = true;
				}
				else if (this.m_strPageSize.Equals("30x45") || this.m_strPageSize.Equals("45x30"))
				{
					paperArtGlossy = true;
					twoParts2 = true;
					buch = true;
				}
				else if (this.m_strPageSize.Equals("30x61") || this.m_strPageSize.Equals("61x30"))
				{
					paperArtGlossy = false;
					twoParts2 = true;
					buch = true;
				}
				else if (this.m_strPageSize.Equals("41x61") || this.m_strPageSize.Equals("61x41"))
				{
					paperArtGlossy = false;
					paperArtLusterAndPearl = false;
					buch = true;
				}
				else if (this.m_strPageSize.Equals("61x61"))
				{
					paperArtGlossy = false;
					paperArtLusterAndPearl = false;
					buch = true;
				}
				// A box calendar clears every flag except paperArtLusterAndPearl, whatever its
				// size.
				if (this.m_bIsBoxCalendar)
				{
					paperArtGlossy = false;
					twoParts2 = false;
					bindungFarbe1 = false;
					buch = false;
				}
				// Row 3 is sized before the next check, so for type 2 it stays open even when
				// binding index 0 then clears buch and hides the colour controls and row 4.
				this.GridOrderData.RowDefinitions[3].Height = ((this.m_nProductType.Equals((byte)2) && buch) ? new GridLength(30.0) : new GridLength(0.0));
				if (this.m_nProductType.Equals((byte)2) && this.ComboBindungUse.SelectedIndex.Equals(0))
					buch = false;
				this.TextBindungFarbe.Visibility = (this.ComboBindungFarbe.Visibility = (buch ? Visibility.Visible : Visibility.Collapsed));
				this.GridOrderData.RowDefinitions[4].Height = (buch ? new GridLength(30.0) : new GridLength(0.0));
				// The radios also need a binding other than "keine". When the size disallows them,
				// RadioWandkalender is checked as well as hidden.
				this.RadioWandkalender.Visibility = (this.RadioTischkalender.Visibility = ((bindungFarbe1 && !strBindungUse.Equals("keine")) ? Visibility.Visible : Visibility.Collapsed));
				if (!bindungFarbe1)
					this.RadioWandkalender.IsChecked = true;
				this.CheckFolie.Visibility = (paperArtGlossy ? Visibility.Visible : Visibility.Collapsed);
				this.ItemPaperGlossy.Visibility = (this.ItemPaperLustre.Visibility = Visibility.Visible);
				if (paperArtLusterAndPearl)
				{
					this.ToolTipGlossy.Text = "Ausbelichtung auf Fujicolor Supreme High Definition glossy";
					this.ToolTipLustre.Text = "Ausbelichtung auf Fujicolor Supreme High Definition lustre";
				}
				else
				{
					this.ToolTipGlossy.Text = "Druck auf Océ Fotopapier hochglanz 260g/m²";
					this.ToolTipLustre.Text = "Druck auf Océ Fotopapier seidenmatt 260g/m²";
				}
				this.ItemPaperSilk.Visibility = (this.ItemPaperPearl.Visibility = (paperArtLusterAndPearl ? Visibility.Visible : Visibility.Collapsed));
				// Without silk and pearl, selections above index 1 go back to 0. Indices 4 and 5
				// are reset the same way, and so is index 6 for sizes without "30".
				if (!paperArtLusterAndPearl && this.ComboPaper.SelectedIndex > 1)
					this.ComboPaper.SelectedIndex = 0;
				this.ItemPaperKarton230.Visibility = Visibility.Collapsed;
				this.ItemPaperKarton305.Visibility = Visibility.Collapsed;
				this.ItemPaperVelvet.Visibility = (this.m_strPageSize.Contains("30") ? Visibility.Visible : Visibility.Collapsed);
				if (this.ComboPaper.SelectedIndex.Equals(4) || this.ComboPaper.SelectedIndex.Equals(5))
					this.ComboPaper.SelectedIndex = 0;
				if (!this.m_strPageSize.Contains("30") && this.ComboPaper.SelectedIndex.Equals(6))
					this.ComboPaper.SelectedIndex = 0;
				this.GridOrderData.RowDefinitions[1].Height = new GridLength(30.0);
				// Premium is forced before the two visibilities below are read, so ComboPaper and
				// TextPaperAlbum follow that choice.
				this.ComboItemCalendarPremium.IsSelected = true;
				this.ComboItemCalendarEco.Visibility = (twoParts2 ? Visibility.Visible : Visibility.Collapsed);
				this.ComboCalendarPremiumEco.IsEnabled = twoParts2;
				this.ComboPaper.Visibility = (this.ComboItemCalendarPremium.IsSelected ? Visibility.Visible : Visibility.Collapsed);
				this.TextPaperAlbum.Visibility = (this.ComboItemCalendarEco.IsSelected ? Visibility.Visible : Visibility.Collapsed);
			}
			this.TextProductSize.Text = this.m_strPageSize;
		}

		/// <summary>
		/// The click is ignored until m_bInitReady and m_bHandleSizeSelection are both set and the
		/// size combo and change-size button exist. After that, the product type is reset to 0 and
		/// the editor tab is disabled before ShowTemplatesCalendar runs.
		/// </summary>
		private void ButtonNewCalendar_Click(object sender, RoutedEventArgs e)
		{
			if (!this.m_bHandleSizeSelection || !this.m_bInitReady)
				return;
			if (this.ComboProductSizes == null || this.ButtonChangeSize == null)
				return;
			this.m_nProductType = 0;
			this.TabEditor.IsEnabled = false;
			this.ShowTemplatesCalendar();
		}

		/// <summary>
		/// Hovering swaps the button's image panel for its text panel, and MouseLeave below
		/// restores the image.
		/// </summary>
		private void ButtonNewCalendar_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
		{
			this.Panel_ButtonNewCalendar_Img.Visibility = Visibility.Collapsed;
			this.Panel_ButtonNewCalendar_Text.Visibility = Visibility.Visible;
		}

		private void ButtonNewCalendar_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
		{
			this.Panel_ButtonNewCalendar_Img.Visibility = Visibility.Visible;
			this.Panel_ButtonNewCalendar_Text.Visibility = Visibility.Collapsed;
		}
	}
}
