/*
 * Brings the window's controls into line with the loaded product state: product type, card type,
 * page size, current month and year, the box-calendar and customer-size flags, and the two date
 * controls. It decides what is visible, enabled or selected, and which label texts are shown. The
 * order panel is filled in per product type before UpdateOrderSettings runs. School-holiday
 * handling then depends on whether the holiday-region combo has any items, and UpdateActivation
 * comes last. All the work sits inside a single try block, with m_bUpdateControlsRunning raised
 * for the whole run.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit;
using System.Security;
using System.Security.Cryptography;
using System.Windows.Markup;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.ComponentModel;
using System.Globalization;
using System.Security.Principal;
using System.Security.AccessControl;   
using Microsoft.Win32;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using PdfSharp.Drawing;
using Renci.SshNet;
using Renci.SshNet.Sftp;
using WinSCP;
using DayOfWeek = System.DayOfWeek;
using Calendar = System.Windows.Controls.Calendar;
using System.ComponentModel.DataAnnotations;
using Ical.Net;
using Ical.Net.CalendarComponents;
using Ical.Net.DataTypes;

namespace Designer
{
	public partial class MainWindow : Window {
		#region private methods ********************************************************************************************************
		/// <summary>
		/// Reads only member state, so it can be called again at any time to re-derive the whole
		/// UI. When a step throws, the steps after it are skipped, but the controls already updated
		/// keep their new state.
		/// </summary>
		private void UpdateControlsAfterXML () {
			// Raised before the first control changes and cleared again after the try/catch, so it
			// also returns to false after a caught exception.
			m_bUpdateControlsRunning = true;
			try {
				// The overview tab is visible for product types 0, 1, 3, 4, 10 and 20; the next
				// line then overrides this while an upload is running, so the order of the two
				// lines matters.
				this.TabOverview.Visibility = (m_nProductType == 0 || m_nProductType == 1 || m_nProductType == 3 || m_nProductType == 4 || m_nProductType == 10 || m_nProductType == 20) ? Visibility.Visible : Visibility.Collapsed;
				if (m_bUploadRunning) { this.TabOverview.Visibility =Visibility.Collapsed; }
				this.ComboDay.Visibility = m_nProductType == 20 ? Visibility.Visible : Visibility.Collapsed;
				// The page combo is shown for types 10 and 11 in every case; for type 12 it is
				// shown only with card type 2 or 3.
				if (m_nProductType == 10 || m_nProductType == 11) {
					this.ComboPage.Visibility =  Visibility.Visible;
				} else if (m_nProductType == 12 && (m_nCardType == 2 || m_nCardType == 3)) {
					this.ComboPage.Visibility = Visibility.Visible;
				} else {
					this.ComboPage.Visibility =  Visibility.Collapsed;
				}
				this.PanelAddPage.Visibility = m_nProductType == 10 ? Visibility.Visible : Visibility.Collapsed;
				this.ComboMonth.Visibility = (m_nProductType == 2 || m_nProductType == 10 || m_nProductType == 11 || m_nProductType == 12) ? Visibility.Collapsed : Visibility.Visible;
				// For type 20 the month combo is forced to index 12 and then disabled, so the user
				// cannot change that selection.
				if (m_nProductType == 20) { this.ComboMonth.SelectedIndex = 12; }
				this.ComboMonth.IsEnabled = (m_nProductType == 20 ? false : true);
				this.ComboYear.Visibility = (m_nProductType == 1 || m_nProductType == 10 || m_nProductType == 11 || m_nProductType == 12) ? Visibility.Collapsed : Visibility.Visible;
				// Chained assignment: the year combo for image export and its caption always share
				// one visibility.
				this.ComboYearSaveAsImage.Visibility = this.TextYearSaveAsImage.Visibility = (m_nProductType == 1 || m_nProductType == 10 || m_nProductType == 11 || m_nProductType == 20) ? Visibility.Collapsed : Visibility.Visible;
				// For type 20 both year combos select the item whose text equals m_nYearCountdown.
				// If no item matches, the previous selection stays in place.
				if (m_nProductType == 20) {
					foreach (ComboBoxItem Item in this.ComboYear.Items) {
						if (Item.Content.ToString ().Equals (m_nYearCountdown.ToString ())) {
							this.ComboYear.SelectedItem = Item;
							break;
						}
					}
					foreach (ComboBoxItem Item in this.ComboYearSaveAsImage.Items) {
						if (Item.Content.ToString ().Equals (m_nYearCountdown.ToString ())) {
							this.ComboYearSaveAsImage.SelectedItem = Item;
							break;
						}
					}
				}
				this.ComboYear.IsEnabled = (m_nProductType == 20 ? false : true);

				this.PanelBasic4NewPages.Visibility = (m_nProductType == 0 || m_nProductType == 1 || m_nProductType == 3) ? Visibility.Visible : Visibility.Collapsed;
				// The new-pages panel can stay visible but is disabled while m_nMonth is 0.
				this.PanelBasic4NewPages.IsEnabled = (m_nMonth == 0 ? false : true);
				this.ExpanderApplySettings.Visibility = (m_nProductType == 2 || m_nProductType == 11 || m_nProductType == 12)? Visibility.Collapsed: Visibility.Visible;
				this.PageBack.Visibility = this.PageForward.Visibility = (m_nProductType == 2 || m_nProductType == 11 || m_nProductType == 12)? Visibility.Collapsed: Visibility.Visible;
				this.ButtonPrintAll.Visibility = (m_nProductType == 2 || m_nProductType == 11 || m_nProductType == 12)? Visibility.Collapsed: Visibility.Visible;

				// Each date control is shown only when all of these hold: the product type is not
				// 2, 10, 11 or 20, a nonzero month is selected, and that control's own m_bShow
				// flag is set.
				m_DateControl.Visibility = (m_nProductType != 2 && m_nProductType != 10 && m_nProductType != 11 && m_nProductType != 20 && m_nMonth != 0 && m_DateControl.m_bShow) ? Visibility.Visible : Visibility.Collapsed;
				m_DateControl02.Visibility = (m_nProductType != 2 && m_nProductType != 10 && m_nProductType != 11 && m_nProductType != 20 && m_nMonth != 0 && m_DateControl02.m_bShow) ? Visibility.Visible : Visibility.Collapsed;

				this.ExpanderMonthThumbs.Visibility = (m_nProductType == 1 ? Visibility.Collapsed : Visibility.Visible);
				this.InfoApplySettingsMonthThumbs.Visibility = (m_nProductType == 0 ? Visibility.Visible : Visibility.Collapsed);

				// Starts as true and becomes false when the page size equals one of the six listed
				// sizes, or when the customer-size flag of type 10 or type 0 is set.
				bool bDinNotPossible = true;
				if (m_sizePage.Equals (m_sizePage_A5_hoch) || m_sizePage.Equals (m_sizePage_A5_quer) || m_sizePage.Equals (m_sizePage_A4_hoch)
					|| m_sizePage.Equals (m_sizePage_A4_quer) || m_sizePage.Equals (m_sizePage_A3_hoch) || m_sizePage.Equals (m_sizePage_A3_quer)) {
					bDinNotPossible = false;
				}
				if (m_nProductType == 10 && m_bCollageCustomerSize) { bDinNotPossible = false; }
				if (m_nProductType == 0 && m_bCalendarCustomerSize) { bDinNotPossible = false; }
				bool bIsPriceList = GetPriceList ();
				// The order expander therefore appears only when the page matches none of those
				// sizes, neither customer-size case applies, and GetPriceList returned true.
				bool bDinPossible = bDinNotPossible && bIsPriceList;
				this.ExpanderOrderSyriRel.Visibility = bDinPossible ? Visibility.Visible : Visibility.Collapsed;
				this.Text_TabOrder.Text = bDinPossible ? "Drucken / Bestellen" : "Drucken";
				// The order tab button is widened to 200 for the longer two-part label and kept at
				// 110 otherwise.
				this.ButtonTabOrder.Width = (bDinPossible ? 200 : 110);

				// This hint is the counterpart of the order expander's size test: it shows when
				// the page did match a listed size (or a customer-size case) and the product type
				// is below 5.
				this.InfoDinNoSyriRel.Visibility = (!bDinNotPossible && m_nProductType < 5) ? Visibility.Visible : Visibility.Collapsed;
				this.ButtonDataLayout00.Visibility = (m_nProductType == 1 || m_nProductType == 4 ? Visibility.Collapsed : Visibility.Visible);
				
				this.ExpanderDayNames.Visibility = (m_nProductType == 1 || !m_DateControl.m_bShow ? Visibility.Collapsed : Visibility.Visible);
				// Week numbers are offered only for types 0 and 3, only with date-control layouts
				// 0, 1 or 2, and only while the first date control is shown.
				this.ExpanderWeekNumbers.Visibility = ( (m_nProductType == 0 || m_nProductType == 3) && (m_DateControl.m_nLayout.Equals (0) || m_DateControl.m_nLayout.Equals (1)|| m_DateControl.m_nLayout.Equals (2)) && m_DateControl.m_bShow ? Visibility.Visible : Visibility.Collapsed);

				this.ExpanderZusatztexte.Visibility = (m_nProductType == 2 || !m_DateControl.m_bShow ? Visibility.Collapsed : Visibility.Visible);
				this.ExpanderFreeDays.Visibility = (m_nProductType == 1 || !m_DateControl.m_bShow ? Visibility.Collapsed : Visibility.Visible);
				this.ExpanderSchoolHolidays.Visibility = (m_nProductType == 1 || !m_DateControl.m_bShow ? Visibility.Collapsed : Visibility.Visible);

				this.ExpanderSpecialDays.Visibility = (m_DateControl.m_bShow ? Visibility.Visible : Visibility.Collapsed);
				this.ExpanderDaysSkew.Visibility = (m_DateControl.m_bShow ? Visibility.Visible : Visibility.Collapsed);

				// Types 3 and 4 never show the split checkbox. Other types show it for layouts 1
				// and 2 of a visible date control.
				if (m_nProductType == 3 || m_nProductType == 4) {
					this.CheckmatrixSplitt.Visibility = Visibility.Collapsed;
				} else {
					this.CheckmatrixSplitt.Visibility = ( (m_DateControl.m_nLayout.Equals (1) || m_DateControl.m_nLayout.Equals (2)) && m_DateControl.m_bShow ? Visibility.Visible : Visibility.Collapsed);
				}
				this.CheckSeparateColor4ThisDay.Visibility = (m_nProductType == 4 ? Visibility.Collapsed : Visibility.Visible);

				// Settings for the second day area are offered only when the first date control is
				// split and shown.
				this.ExpanderDays02Position.Visibility = (m_DateControl.m_bSplit && this.m_DateControl.m_bShow) ? Visibility.Visible :Visibility.Collapsed;

				this.ExpanderSaveAsImageFilesYear.Visibility = (m_nProductType == 2 || m_nProductType == 11 || m_nProductType == 12 ? Visibility.Collapsed : Visibility.Visible);
				// The two labels are rewritten only for types whose export expander is visible.
				// For types 2, 11 and 12 they keep whatever text they had before.
				if (m_nProductType != 2 && m_nProductType != 11 && m_nProductType != 12) {
					if (m_nProductType == 10 || m_nProductType == 20) {
						this.TextSaveAll2ImageFile.Text = "Alle Seiten als Bilddateien speichern";
						this.Text_ButtonPrintAll.Text = "Alle Seiten drucken";
					} else {
						this.TextSaveAll2ImageFile.Text = "Alle Seiten eines Jahres als Bilddateien speichern";
						this.Text_ButtonPrintAll.Text = "Ganzes Jahr drucken";
					}
				}

				// Resizing is hidden for types 20 and 11, for collage customer sizes and for box
				// calendars.
				this.ExpanderChangeSize.Visibility = (m_nProductType == 20 || m_nProductType == 11 || m_bCollageCustomerSize || m_bIsBoxCalendar ? Visibility.Collapsed : Visibility.Visible);
				this.PanelChangeSize_InchDIN.Visibility = (m_nProductType == 10 || m_nProductType == 12 ? Visibility.Collapsed : Visibility.Visible);

				// Box calendars disable these size items one by one rather than hiding them.
				this.ComoItemChangeSize_10x10.IsEnabled = (m_bIsBoxCalendar ? false : true);
				this.ComoItemChangeSize_10x20.IsEnabled = (m_bIsBoxCalendar ? false : true);
				this.ComoItemChangeSize_13x13.IsEnabled = (m_bIsBoxCalendar ? false : true);
				this.ComoItemChangeSize_13x30.IsEnabled = (m_bIsBoxCalendar ? false : true);
				this.ComoItemChangeSize_13x45.IsEnabled = (m_bIsBoxCalendar ? false : true);

				this.ComoItemChangeSize_15x15.IsEnabled = (m_bIsBoxCalendar ? false : true);
				this.ComoItemChangeSize_15x23.IsEnabled = (m_bIsBoxCalendar ? false : true);
				this.ComoItemChangeSize_15x30.IsEnabled = (m_bIsBoxCalendar ? false : true);
				this.ComoItemChangeSize_15x45.IsEnabled = (m_bIsBoxCalendar ? false : true);

				this.ComoItemChangeSize_20x30.IsEnabled = (m_bIsBoxCalendar ? false : true);
				this.ComoItemChangeSize_30x30.IsEnabled = (m_bIsBoxCalendar ? false : true);
				this.ComoItemChangeSize_30x45.IsEnabled = (m_bIsBoxCalendar ? false : true);
				this.ComoItemChangeSize_30x61.IsEnabled = (m_bIsBoxCalendar ? false : true);
				this.ComoItemChangeSize_41x61.IsEnabled = (m_bIsBoxCalendar ? false : true);
				this.ComoItemChangeSize_61x61.IsEnabled = (m_bIsBoxCalendar ? false : true);

				// One chained assignment sets a shared visibility for these size items: collapsed
				// for type 12, visible otherwise.
				this.ComoItemChangeSize_10x10.Visibility = this.ComoItemChangeSize_13x13.Visibility = this.ComoItemChangeSize_13x30.Visibility = this.ComoItemChangeSize_13x45.Visibility
					= this.ComoItemChangeSize_15x15.Visibility = this.ComoItemChangeSize_15x23.Visibility = this.ComoItemChangeSize_15x30.Visibility = this.ComoItemChangeSize_15x45.Visibility
					= this.ComoItemChangeSize_20x30.Visibility = this.ComoItemChangeSize_30x30.Visibility = this.ComoItemChangeSize_30x45.Visibility = this.ComoItemChangeSize_30x61.Visibility
					= this.ComoItemChangeSize_41x61.Visibility = this.ComoItemChangeSize_61x61.Visibility = (m_nProductType == 12 ? Visibility.Collapsed : Visibility.Visible);

				this.ExpanderConvertYear.Visibility = (m_nProductType == 0 || m_nProductType == 3 || m_nProductType == 4
					? Visibility.Visible : Visibility.Collapsed);
				// When year conversion is offered, it is preset from the current year to the next
				// one (m_nYear and m_nYear + 1).
				if (this.ExpanderConvertYear.Visibility.Equals (Visibility.Visible)) {
					this.UpDownConvertYear_SourceYear.Value = m_nYear;
					this.UpDownConvertYear_DestYear.Value = m_nYear + 1;
				}
				// The save-as-template expander is hidden for type 11, for type 12 with card type
				// 0 or 1, and for type 0 with a customer size; every other case shows it.
				if (m_nProductType == 11) {
					this.ExpanderSaveAsTemplate.Visibility = Visibility.Collapsed;
				} else if (m_nProductType == 12 && (m_nCardType == 0 || m_nCardType == 1)) {
					this.ExpanderSaveAsTemplate.Visibility = Visibility.Collapsed;
				} else if (m_nProductType == 0 && m_bCalendarCustomerSize) {
					this.ExpanderSaveAsTemplate.Visibility = Visibility.Collapsed;
				} else {
					this.ExpanderSaveAsTemplate.Visibility = Visibility.Visible;
				}

				this.PanelTemplates2DefaultThemaGreetingCard.Visibility = (m_nProductType == 12 ? Visibility.Visible : Visibility.Collapsed);

				this.PanelMonthThumbsSchoolHolidays.Visibility = this.PanelMonthThumbsFreedays.Visibility = (m_nProductType == 2 || m_nProductType == 11
					? Visibility.Visible :Visibility.Collapsed);
				// Only the first month thumb is inspected, and its layout decides for the
				// thumbnails as a group. Layout 0 is the one that offers week numbers.
				MyMonthThumbControl Thumb = (MyMonthThumbControl)this.ArrayMonthThumbs.GetValue (0);
				this.ExpanderMonthThumbWeekNumbers.Visibility = (Thumb.m_nLayout.Equals (0) ? Visibility.Visible : Visibility.Collapsed);
				// Both apply checkboxes are hidden for types 2, 10, 11 and 20, and also while
				// m_nMonth is 0.
				this.CheckApply_2Cover.Visibility = this.CheckApply_DataMatrix.Visibility = ( (m_nProductType == 2 || m_nProductType == 10 || m_nProductType == 11 || m_nProductType == 20 || m_nMonth.Equals (0)) ? Visibility.Collapsed : Visibility.Visible);

				// Only the product-type cases clear the data-matrix check. When the box is hidden
				// merely because m_nMonth is 0, its checked state is kept.
				if (CheckApply_DataMatrix.Visibility.Equals (Visibility.Collapsed)) {
					if (m_nProductType == 2 || m_nProductType == 10 || m_nProductType == 11 || m_nProductType == 20) {
						CheckApply_DataMatrix.IsChecked = false;
					}
				}

				TextOrderWeekNumberStart.Visibility = TextOrderWeekNumberEnd.Visibility = m_nProductType == 4 ? Visibility.Visible : Visibility.Collapsed;

				// Each branch sets up the print/order range controls for one product type. Every
				// branch selects a binding option, and most also set the binding colour.
				if (2 == m_nProductType) {
					this.ComboBindungUse.SelectedIndex = 0;
					TextOrderMonthStart.Text = "Jahr: ";
					// Type 2 orders a single year, so both month values are pinned to 1 and both
					// year values to m_nYear.
					RadioOrderMonthStart.Value = RadioOrderMonthEnd.Value = 1;
					RadioOrderYearEnd.Value = RadioOrderYearStart.Value = m_nYear ;
					CheckPrintCover.IsChecked = false;
					// Chained assignment: five controls are collapsed in one statement, and the
					// same value is then given to InfoOrderCover.
					InfoOrderCover.Visibility  = (RadioOrderMonthStart.Visibility = RadioOrderMonthEnd.Visibility = RadioOrderYearEnd.Visibility
						= TextOrderMonthEnd.Visibility = CheckPrintCover.Visibility = Visibility.Collapsed);
					this.ComboBindungFarbe.SelectedIndex = 3;

				} else if (10 == m_nProductType) {
					this.ComboBindungUse.SelectedIndex = 0;
					this.TextOrderMonthStart.Text = "erste Seite: ";
					this.TextOrderMonthEnd.Text = "letzte Seite: ";
					RadioOrderMonthStart.Value = 1;
					CheckPrintCover.Visibility = Visibility.Collapsed;
					this.RadioOrderMonthStart.Visibility = this.RadioOrderMonthEnd.Visibility = Visibility.Visible;
					this.RadioOrderYearStart.Visibility = RadioOrderYearEnd.Visibility = Visibility.Collapsed;
					InfoOrderCover.Visibility = Visibility.Collapsed;
					// For type 10 the range runs from page 1 to m_nNrOfPages and defaults to the
					// whole document. For example, with 5 pages the end value and both maxima
					// become 5.
					this.RadioOrderMonthStart.Maximum = this.RadioOrderMonthEnd.Maximum = m_nNrOfPages;
					this.RadioOrderMonthEnd.Value = m_nNrOfPages;
					this.ComboBindungFarbe.SelectedIndex = 3;
					// A page can be removed only while the collage has more than one page.
					ButtonRemovePage.Visibility = GetNumberOfPagesCollage () > 1 ? Visibility.Visible : Visibility.Collapsed;

				} else if (11 == m_nProductType) {
					this.ComboBindungUse.SelectedIndex = 0;
					RadioOrderMonthStart.Value = 1;
					CheckPrintCover.Visibility = Visibility.Collapsed;
					this.RadioOrderMonthStart.Visibility = this.RadioOrderMonthEnd.Visibility = Visibility.Visible;
					RadioOrderYearStart.Visibility = RadioOrderYearEnd.Visibility = Visibility.Collapsed;
					InfoOrderCover.Visibility = Visibility.Collapsed;
					// Type 11 has a fixed range of two pages.
					this.RadioOrderMonthEnd.Maximum = 2;
					this.RadioOrderMonthEnd.Value = 2;
					this.ComboBindungFarbe.SelectedIndex = 3;

				} else if (12 == m_nProductType) {
					this.ComboBindungUse.SelectedIndex = 0;
					RadioOrderMonthStart.Value = 1;
					CheckPrintCover.Visibility = Visibility.Collapsed;
					this.RadioOrderMonthStart.Visibility = this.RadioOrderMonthEnd.Visibility = Visibility.Visible;
					RadioOrderYearStart.Visibility = RadioOrderYearEnd.Visibility = Visibility.Collapsed;
					InfoOrderCover.Visibility = Visibility.Collapsed;
					// Type 12 sets all three year values to a fixed literal rather than m_nYear;
					// the year selectors stay hidden.
					RadioOrderYearStart.Value = RadioOrderYearEnd.Value = RadioOrderYearCover.Value = 2014;
					// Card types 0 and 1 have one page to order; every other card type has two.
					if (m_nCardType == 0 || m_nCardType == 1) {
						this.RadioOrderMonthEnd.Maximum = 1;
						this.RadioOrderMonthEnd.Value = 1;
					} else {
						this.RadioOrderMonthEnd.Maximum = 2;
						this.RadioOrderMonthEnd.Value = 2;
					}
					this.ComboBindungFarbe.SelectedIndex = 3;
				} else {
					// While an upload is running, the range, cover and label settings below are
					// left untouched. Only the binding selection after this block is still
					// applied.
					if (!m_bUploadRunning) {
						RadioOrderYearEnd.Value = RadioOrderYearStart.Value = RadioOrderYearCover.Value = m_nYear;
						CheckPrintCover.IsChecked = true;
						RadioOrderMonthStart.Visibility = RadioOrderMonthEnd.Visibility = TextOrderMonthEnd.Visibility = Visibility.Visible;
						CheckPrintCover.Visibility = InfoOrderCover.Visibility = (m_bIsBoxCalendar ? Visibility.Collapsed : Visibility.Visible);
						if (m_nProductType == 4) {
							// Type 4 counts its range in weeks (m_nNumberOfWeeks); the other
							// calendar types use 12 months.
							this.RadioOrderMonthEnd.Maximum = this.RadioOrderMonthStart.Maximum = m_nNumberOfWeeks;
							this.RadioOrderMonthEnd.Value = m_nNumberOfWeeks;
							this.TextOrderMonthStart.Text = "Erste Seite: ";
							this.TextOrderMonthEnd.Text = "Letzte Seite: ";
						} else {
							this.RadioOrderMonthEnd.Maximum = this.RadioOrderMonthStart.Maximum = 12;
							this.RadioOrderMonthEnd.Value = 12;
							this.TextOrderMonthStart.Text = "Erster Monat: ";
							this.TextOrderMonthEnd.Text = "Letzter Monat: ";
						}

						// Type 1 hides all three year selectors and sets them to a fixed literal;
						// the cover label changes to match.
						if (m_nProductType == 1) {
							RadioOrderYearStart.Value = RadioOrderYearEnd.Value = RadioOrderYearCover.Value = 2014;
							RadioOrderYearStart.Visibility = RadioOrderYearEnd.Visibility = RadioOrderYearCover.Visibility = Visibility.Collapsed;
							this.TextPrintCover.Text = "Deckblatt ";
						} else {
							RadioOrderYearStart.Visibility = RadioOrderYearEnd.Visibility = RadioOrderYearCover.Visibility = Visibility.Visible;
							this.TextPrintCover.Text = "Deckblatt von";
						}
					}
					// Box calendars use binding option 0, and every other type reaching this
					// branch uses option 1.
					if (m_bIsBoxCalendar) {
						this.ComboBindungUse.SelectedIndex = 0;
					} else {
						this.ComboBindungUse.SelectedIndex = 1;
					}
				}
				this.ButtonDataLayout03.Visibility = ( (m_nProductType == 3 || m_nProductType == 1 || m_nProductType == 4)
					? Visibility.Collapsed : Visibility.Visible);

				// Type 11 gets a corner radius of 30 on the background rectangle. All other types
				// get 0, which also clears a radius left over from a previous product.
				int nRadiusXY = (this.m_nProductType == 11 ? 30 : 0);
				this.m_RectangleBG.RadiusX = this.m_RectangleBG.RadiusY = nRadiusXY;
				// Changing the calendar type is offered only for type 0 at one of four page sizes,
				// listed in both orientations.
				this.ExpanderChangeCalendarType.Visibility = (m_nProductType == 0 && (m_sizePage.Equals (m_sizePage_10x15) || m_sizePage.Equals (m_sizePage_15x10)
					||m_sizePage.Equals (m_sizePage_13x19) || m_sizePage.Equals (m_sizePage_19x13)) ? Visibility.Visible :Visibility.Collapsed);
				this.TextChangeCalendarType.Text = m_bIsBoxCalendar ? "Rahmenbox-Kalender -> Wandkalender" : "Wandkalender -> Rahmenbox-Kalender";
				// Called after the page size and product settings above are in place.
				DrawSmartLines ();

				if (m_nProductType == 12) {
					if (m_nCardType == 1 || m_nCardType == 3) {
						if (!m_bUploadRunning) {
							// For type 12 with card type 1 or 3, the vertical smart guide is
							// shown, checked, and centred on the page. For example, a page 800
							// wide and a guide 4 wide give a left position of 398.
							this.m_SmartGuideV.Visibility = this.CheckSmartGuideV_center.Visibility  = Visibility.Visible;
							this.CheckSmartGuideV.IsChecked = this.CheckSmartGuideV_center.IsChecked = true;
							Canvas.SetLeft (m_SmartGuideV, CanvasPage.Width / 2d - m_SmartGuideV.Width / 2d);
							// Passes the current month to DrawKlappkartenInfo, still inside the
							// same card-type check.
							DrawKlappkartenInfo (m_nMonth);
						}
					} else {
						// Other card types hide the guide. Note that during an upload with card
						// type 1 or 3, the guide's visibility is left as it was.
						m_SmartGuideV.Visibility = this.CheckSmartGuideV_center.Visibility = Visibility.Collapsed;
					}
				} else {
					this.m_SmartGuideV.Visibility = this.CheckSmartGuideV_center.Visibility = Visibility.Collapsed;
				}
				// Runs after the order range values above have been set.
				UpdateOrderSettings ();
				DoEvents (true);
				// An empty holiday-region list means no regions are available. The holiday
				// controls are then hidden, and the holiday flag is turned off on both date
				// controls and on the checkbox.
				if (ComboSchoolHolidaysLaender.Items.Count.Equals (0)) {
					this.InfoSchoolHolidays.Text = this.InfoSchoolHolidaysMonthThumbs.Text = "Termine können nicht vom Server gelesen werden (Internet-Verbindung erforderlich)";
					this.ControlsSchoolHolidays.Visibility = Visibility.Collapsed;
					this.m_DateControl.m_bSchoolHolidays = this.m_DateControl02.m_bSchoolHolidays = false;
					this.CheckSchoolHolidays.IsChecked = false;
					// Both date controls recompute their dates for the current year and month once
					// their holiday flag is off.
					m_DateControl.SetDates (m_nYear, m_nMonth, false, false);
					m_DateControl02.SetDates (m_nYear, m_nMonth, false, false);
				} else {
					// With regions present, SetSchoolHolidays takes over the holiday state
					// instead.
					SetSchoolHolidays ();
				}
				// Activation is updated last, after every visibility and value above has been set.
				UpdateActivation (true);

			} catch (Exception exception) {
				// The method name and the exception message are passed to AddError; the exception
				// itself goes no further than this.
				AddError ("UpdateControlsAfterXML ", exception.Message);
			}
			m_bUpdateControlsRunning = false;
		}
		#endregion private methods *****************************************************************************************************
	}
}
