/*
 * Draws a weather screen as stacked bands: a warning strip with the current warning titles and a
 * city-weather button, a row of up to three favourite-area tabs, a weather area showing a
 * neighbourhood forecast or one station's observations, and a bottom strip of three link buttons.
 * The constructor fetches warning and forecast data through the owning form, picks the first
 * favourite, reads its forecast and then builds the child controls band by band, each band placed
 * from the bounds of the one before. All drawing goes into an off-screen bitmap that is rebuilt
 * only while weatherPanelChanged is set. Entry points and click handlers change the selection,
 * call UpdateData, set that flag and redraw. The city view lays a child panel over the lower part,
 * filled with province and station buttons read from an XML tree file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using TelsaVo.Native;
using DalsaLia;
using DalsaLia.Weather;
using DalsaLia.Utils;
using DalsaLia.Weather.Observe;
using DalsaLia.Weather.Forecast;
using System.Xml;
using System.Diagnostics;
using Microsoft.Win32;

namespace TelsaVo.UI {
	public class WeatherPanel : Control {
		/// <summary>
		/// Owning form; every data fetch, image lookup, configuration read and navigation-label
		/// change goes through it.
		/// </summary>
		WeatherForm mainForm;
		
		// 경고 표시 영역 차지 사이즈
		Rectangle warningAreaBounds;
		
		// 경고 Label
		ImageLabel warningLabel;
		
		// 경고 텍스트 Label
		LinkLabel warnTextLabel;
		
		// 도시날씨보기 버튼
		ImageButton cityWeatherButton;
		
		// 지역 탭바 영역 차지 사이즈
		Rectangle tabAreaBounds;
		
		// 지역 탭 버튼 배경 이미지
		Image tabBackImage;

		// 지역 탭 버튼 눌렀을때 이미지
		Image tabPressedImage;

		// 지역 탭 버튼들 (최대 3개)
		TabImageButton[] tabButtons = new TabImageButton[3];

		// 지역설정 버튼
		ImageButton areaConfigButton;
		
		// 관심지역 날씨정보 차지 영역 사이즈
		Rectangle weatherAreaBounds;
		
		// 서브툴바 영역 차지 사이즈
		Rectangle subToolbarBounds;
		
  	// Back buffer for weather panel
  	int weatherBgHeight = 230;
		/// <summary>
		/// Overlay image blended at constant alpha behind the text of the weather area; loaded in
		/// CreateWeatherControl, so any drawing before InitializeControl has run would find it
		/// null.
		/// </summary>
		Image alphaBg;
		Image subToolbarBg;
		/// <summary>
		/// Created on the first redraw at the control's size at that moment, then reused for every
		/// later redraw.
		/// </summary>
		Image weatherPanelBuffer;

		/// <summary>
		/// The gray pair skins the province-list button in the city view, and the blue pair skins
		/// each province or station button.
		/// </summary>
		Image borderButtonGrayBackImage;
		Image borderButtonGrayOverImage;
		Image borderButtonBlueBackImage;
		Image borderButtonBlueOverImage;

  	/// <summary>
  	/// Starts true so the first paint renders the buffer; each state change sets it before
  	/// redrawing, and RedrawWeatherPanel clears it once the buffer is rebuilt.
  	/// </summary>
  	bool weatherPanelChanged = true;

		// Font and brushes
		Brush whiteBrush = new SolidBrush(Color.White);
		/// <summary>
		/// Blue is used for field captions and white for values and headings in both drawing
		/// methods.
		/// </summary>
		Brush blueBrush = new SolidBrush(Color.FromArgb(65, 129, 194));
		Font nowTextFont = new Font(FontFamily.GenericSerif, 8, FontStyle.Regular);
		Font nowTextFontBold = new Font(FontFamily.GenericSerif, 8, FontStyle.Bold);
		Font nowTempFont = new Font(FontFamily.GenericSerif, 13, FontStyle.Bold);
		Font nowWeatherFont = new Font(FontFamily.GenericSerif, 9, FontStyle.Bold);
		
		/// <summary>
		/// Forecast shown in the weather area; UpdateData replaces it only when it has a key to
		/// look up, so it can outlive a selection change.
		/// </summary>
		DongnaeInfo selectedInfo = null;
		/// <summary>
		/// Holds the same object as an entry of Config.FavoriteList; LocationUpdated finds it again
		/// by reference, not by value.
		/// </summary>
		AreaCode selectedArea = null;
		/// <summary>
		/// Set only by SelectCity; DrawCityWeather draws nothing while it is null.
		/// </summary>
		Station selectedStation = null;
		/// <summary>
		/// Chooses whether UpdateData and DrawDongWeather use the current location point or
		/// selectedArea.
		/// </summary>
		WeatherViewType viewType;

		/// <summary>
		/// These three buttons are shown outside the city view and hidden inside it by
		/// ToggleSyrorelLinkButtons.
		/// </summary>
		ImageButton syrorelButton ;		
		ImageButton twitterButton;
		ImageButton me2dayButton ;
		
		/// <summary>
		/// Created once by ShowCityWeather and afterwards only shown or hidden; RedrawWeatherPanel
		/// draws station weather only while it is visible.
		/// </summary>
		Panel cityWeatherPanel = null;
		// 기본 브라우저
		string defaultBrowser = "iexplorer.exe";

		/// <summary>
		/// Order matters: images are loaded first, data is fetched and the first favourite read
		/// before InitializeControl lays out the bands, and the browser path is read last. With an
		/// empty favourites list selectedArea stays null, so DrawWeatherPanel draws no
		/// neighbourhood weather until a favourite is chosen.
		/// </summary>
		public WeatherPanel(WeatherForm mainForm, Rectangle bounds) {
			this.mainForm = mainForm;
			this.Bounds = bounds;
			
			subToolbarBg = ImageFactory.GetImage(mainForm.ScaleWidth, "subtoolbar_bg.png");

			borderButtonGrayBackImage = ImageFactory.GetImage(mainForm.ScaleWidth, "border_btn_gray.png");
			borderButtonGrayOverImage = ImageFactory.GetImage(mainForm.ScaleWidth, "border_btn_gray_over.png");
			borderButtonBlueBackImage = ImageFactory.GetImage(mainForm.ScaleWidth, "border_btn_blue.png");
			borderButtonBlueOverImage = ImageFactory.GetImage(mainForm.ScaleWidth, "border_btn_blue_over.png");
			
			// Height of one background image as loaded; ShowCityWeather uses it as the top offset
			// of the city panel inside the weather area.
			weatherBgHeight = this.mainForm.GetWeatherBg("DB00").Height;
			
			this.mainForm.FetchAndLoadForWarningNotify(false);
			
			this.mainForm.FetchAndLoadForDigitalWeatherForecast(false);

			if (this.mainForm.Config.FavoriteList.Count > 0) {
				selectedArea = this.mainForm.Config.FavoriteList[0];
			}
			UpdateData();
			
			InitializeControl();
			
			// 기본 브라우저를 읽어옴
			this.defaultBrowser = GetDefaultBrowserPath();
		}
		
		/// <summary>
		/// Setting this only stores the value; it neither rereads data nor redraws, so the new view
		/// appears only after UpdateData and a redraw run.
		/// </summary>
		public WeatherViewType ViewType { set { viewType = value; } get { return viewType; } }

		/// <summary>
		/// Builds the top strip: the warning icon on the left, the warning text label in the middle
		/// and the city-weather button on the right. The strip is twice the icon image's height,
		/// and the icon is inset horizontally by half its height and centred vertically; a
		/// 30-pixel-high icon gives a 60-pixel strip with the icon at x 15, y 15.
		/// </summary>
		void CreateWarningControl() {
			Image warningLabelBg = ImageFactory.GetImage(mainForm.ScaleWidth, "label_warning.png");
			Image warningBtnBg = ImageFactory.GetImage(mainForm.ScaleWidth, "btn_cityweather.png");
			
			warningAreaBounds = new Rectangle(0, 0, this.Bounds.Width, (int)(warningLabelBg.Height*2));
			
			int width;
			int height;
			int xPoint;
			int yPoint;
			
			// 'warning' 아이콘
			width = warningLabelBg.Width;
			height = warningLabelBg.Height;
			xPoint = warningLabelBg.Height/2;
			yPoint = warningAreaBounds.Y + (warningAreaBounds.Height - height)/2;
			
			this.warningLabel = new ImageLabel();
			this.warningLabel.Parent = this;
			this.warningLabel.ForeColor = Color.White;
			this.warningLabel.Bounds = new Rectangle(xPoint, yPoint, width, height);
			this.warningLabel.BackgroundImage= warningLabelBg;
			
			this.warnTextLabel = new LinkLabel();
			this.warnTextLabel.Parent = this;
			
			// A Now value of "1" joins the titles as a numbered list, so titles A and B give "1.A,
			// 2.B"; any other value shows the fixed no-warning text. The label text is set only
			// here, when the control is built.
			if (this.mainForm.WeatherCache.WarnNotify.Now.Equals("1")) { // 특보 발생
				StringBuilder appendNow = new StringBuilder();
				for (int i=0; i<this.mainForm.WeatherCache.WarnNotify.TitleList.Count; i++) {
					if (i > 0) {
						appendNow.Append(", ");
					}
				
					appendNow.Append((i+1) + ".").Append(this.mainForm.WeatherCache.WarnNotify.TitleList[i]);
				}
				this.warnTextLabel.Text = appendNow.ToString();
			} else {
				this.warnTextLabel.Text = "현재 발생한 특보가 없습니다.";
			}
			
			this.warnTextLabel.Click += new EventHandler(warnTextLabel_Click);
			
			this.warnTextLabel.BackColor = Color.FromArgb(40, 59, 121);
			this.warnTextLabel.ForeColor = Color.White;
		  this.warnTextLabel.Font = new Font(FontFamily.GenericSerif, 8, FontStyle.Regular);
		  // One glyph is measured to get a single line height; the label is exactly that high and
		  // centred in the strip.
		  SizeF szText = CreateGraphics().MeasureString("가", this.warnTextLabel.Font);
		  this.warnTextLabel.Top = (int)((warningAreaBounds.Height - szText.Height)/2);
		  this.warnTextLabel.Left = xPoint + width + 10;
		  // The label runs from 10 pixels after the icon to a gap before the button of the button
		  // width plus a quarter of the icon's vertical slack. Example: width 480, icon 80×30 at x
		  // 15, strip 60, button 100 wide: left 105, slack 30 gives 7, width 480 − 105 − 107 =
		  // 268.
		  this.warnTextLabel.Width = warningAreaBounds.Width - (xPoint + width + 10) - (warningBtnBg.Width + (warningAreaBounds.Height - height)/2/2);
		  this.warnTextLabel.Height = (int)szText.Height;
			
			// '지역' 선택 버튼
			width = warningBtnBg.Width;
			height = warningBtnBg.Height;
			// Centred vertically; the gap to the right edge is half the top gap, so a 40-pixel
			// button in a 60-pixel strip sits 10 from the top and 5 from the right.
			yPoint = (warningAreaBounds.Height - height)/2;
			xPoint = warningAreaBounds.Width - width - yPoint/2;
			
			cityWeatherButton = new ImageButton();
			cityWeatherButton.Parent = this;
			cityWeatherButton.Bounds = new Rectangle(xPoint, warningAreaBounds.Top + yPoint, width, height);
			cityWeatherButton.ForeColor = Color.FromArgb(232, 232, 232);
			cityWeatherButton.BackColor = Color.FromArgb(232, 232, 232);
			cityWeatherButton.BackgroundImage = warningBtnBg;
			cityWeatherButton.PressedImage = warningBtnBg;
			cityWeatherButton.Name = "cityWeatherButton";
			cityWeatherButton.Click += new EventHandler(cityWeatherButton_Click);
		}
		
		/// <summary>
		/// The area starts under the tab bar. Its height subtracts subToolbarBounds, which is still
		/// an empty rectangle here because InitializeControl creates the toolbar after this call,
		/// so the area reaches the bottom of the control; moving CreateSubToolbarPanel earlier
		/// would shrink it by the toolbar height.
		/// </summary>
		void CreateWeatherControl() {
			weatherAreaBounds = new Rectangle(0, tabAreaBounds.Y + tabAreaBounds.Height, this.Width, this.Height - warningAreaBounds.Height - tabAreaBounds.Height - subToolbarBounds.Height);
			
   		alphaBg = ImageFactory.GetImage(mainForm.ScaleWidth, "alpha_bg.png");
				
			// Same colour DrawWeatherPanel clears the buffer with, so areas outside the buffer
			// image match it.
			this.BackColor = Color.FromArgb(40, 59, 121);
		}
		
		/// <summary>
		/// Builds the bottom strip of three link buttons, each centred in one of three equal
		/// columns across the device width less a 20-pixel margin on each side. Example: device
		/// width 480 gives columns of 146; 100-pixel buttons land at x 43, 189 and 335.
		/// </summary>
		void CreateSubToolbarPanel() {
			int height = subToolbarBg.Height;
			Image imgBtnSyrorel = ImageFactory.GetImage(mainForm.ScaleWidth, "subtoolbar_btn_syrorel.png");
			Image imgBtnSyrorelOver = ImageFactory.GetImage(mainForm.ScaleWidth, "subtoolbar_btn_syrorel_over.png");
			Image imgBtnTwit = ImageFactory.GetImage(mainForm.ScaleWidth, "subtoolbar_btn_twit.png");
			Image imgBtnTwitOver = ImageFactory.GetImage(mainForm.ScaleWidth, "subtoolbar_btn_twit_over.png");
			Image imgBtnMe = ImageFactory.GetImage(mainForm.ScaleWidth, "subtoolbar_btn_me2day.png");
			Image imgBtnMeOver = ImageFactory.GetImage(mainForm.ScaleWidth, "subtoolbar_btn_me2day_over.png");
			
			subToolbarBounds = new Rectangle(0, this.Height - height, this.Width, height);
			
			int btnWidth = imgBtnSyrorel.Width;
			int btnHeight  = imgBtnSyrorel.Height;
			
			int tempMargin = 20;
			int tmpWidth = (mainForm.DeviceBounds.Width - tempMargin*2) / 3;

			// Buttons are centred vertically inside the toolbar background, taken from the
			// background image's height rather than the button image.
			int yPoint = subToolbarBounds.Top + (subToolbarBg.Height - btnHeight) / 2;

			syrorelButton = new ImageButton();
			syrorelButton.Parent = this;
			syrorelButton.Bounds = new Rectangle(tempMargin + (tmpWidth - btnWidth) / 2, yPoint, btnWidth, btnHeight);
			syrorelButton.ForeColor = Color.White;
			syrorelButton.BackgroundImage = imgBtnSyrorel;
			syrorelButton.PressedImage = imgBtnSyrorelOver;
			// subTabButton_Click picks the address by this name, so the names here must match its
			// case labels exactly.
			syrorelButton.Name = "SYROREL_LINK";
			syrorelButton.Click += new EventHandler(subTabButton_Click);
			// Sends each button to the back of the control's z-order, below siblings such as the
			// city panel when that panel overlaps them.
			syrorelButton.SendToBack();
			
			
			
			twitterButton = new ImageButton();
			twitterButton.Parent = this;
			twitterButton.Bounds = new Rectangle(tempMargin + tmpWidth + (tmpWidth - btnWidth) / 2, yPoint, btnWidth, btnHeight);
			twitterButton.ForeColor = Color.White;
			twitterButton.BackgroundImage = imgBtnTwit;
			twitterButton.PressedImage = imgBtnTwitOver;
			twitterButton.Name = "TWITTER_LINK";
			twitterButton.Click += new EventHandler(subTabButton_Click);
			twitterButton.SendToBack();
			
			
			me2dayButton = new ImageButton();
			me2dayButton.Parent = this;
			me2dayButton.Bounds = new Rectangle(tempMargin + tmpWidth * 2 + (tmpWidth - btnWidth) / 2, yPoint, btnWidth, btnHeight);
			me2dayButton.ForeColor = Color.White;
			me2dayButton.BackgroundImage = imgBtnMe;
			me2dayButton.PressedImage = imgBtnMeOver;
			me2dayButton.Name = "ME2DAY_LINK";
			me2dayButton.Click += new EventHandler(subTabButton_Click);
			me2dayButton.SendToBack();
		}
		
		/// <summary>
		/// Builds the favourite tabs. The bar is 1.3 times the tab image's height, tabs sit 3
		/// pixels above the bar's bottom, and they start at the bar's vertical slack with a 1-pixel
		/// gap between them. Example: 120×40 image gives a 52-pixel bar, tabs 9 pixels below its
		/// top, at x 12, 133 and 254.
		/// </summary>
		void CreateAreaTabControl() {
			tabBackImage = ImageFactory.GetImage(mainForm.ScaleWidth, "tab_btn.png");
			tabPressedImage = ImageFactory.GetImage(mainForm.ScaleWidth, "tab_btn_over.png");
			
			tabAreaBounds = new Rectangle(0, warningAreaBounds.Y + warningAreaBounds.Height, warningAreaBounds.Width, (int)(tabBackImage.Height*1.3));
			
			int btnWidth = tabBackImage.Width;
			int btnHeight = tabBackImage.Height;
			int yPoint = tabAreaBounds.Y + (tabAreaBounds.Height - btnHeight) - 3;
			
			for (int i=0; i<tabButtons.Length; i++) {
				int xPoint;
							
				xPoint = (tabAreaBounds.Height - btnHeight) + i*btnWidth + i;

				tabButtons[i] = new TabImageButton();
				tabButtons[i].Parent = this;
				tabButtons[i].Bounds = new Rectangle(xPoint, yPoint, btnWidth, btnHeight);
				tabButtons[i].ForeColor = Color.White;
				tabButtons[i].PressedColor = Color.White;
				tabButtons[i].BackgroundImage = tabBackImage;
				tabButtons[i].PressedImage = tabPressedImage;
				// Slots with a favourite show its Dong; the rest show the add label, which
				// areaTabButton_Click treats as a request to add a location.
				if (i < mainForm.Config.FavoriteList.Count) {
					tabButtons[i].Text = mainForm.Config.FavoriteList[i].Dong;
				} else {
					tabButtons[i].Text = "추가";
				}
				tabButtons[i].Font = new Font(FontFamily.GenericSerif, 8, FontStyle.Bold);
				// Names end in the digits 1 to 3; areaTabButton_Click reads only the last
				// character back as the index, so the scheme holds for at most nine tabs.
				tabButtons[i].Name = "areaTabButton" + (i+1);
				tabButtons[i].Click += new EventHandler(areaTabButton_Click);
			}
			
			// The first tab starts checked, matching the constructor selecting the first
			// favourite.
			tabButtons[0].ButtonStatus = ImageButtonStatus.CHECKED;
		}
		
		/// <summary>
		/// Order is required: the tab bar's Y comes from warningAreaBounds and the weather area's Y
		/// from tabAreaBounds.
		/// </summary>
		void InitializeControl() {
			CreateWarningControl();
			
			CreateAreaTabControl();
			
			CreateWeatherControl();
			
			CreateSubToolbarPanel();
		}
		
		/// <summary>
		/// Returns to the favourite view: rereads data for selectedArea, hides the city panel,
		/// rebuilds and paints the buffer, then shows the link buttons again.
		/// </summary>
		public void InitStatus() {
			this.viewType = WeatherViewType.MY_AREA;
			this.mainForm.ChangeNavigationLabel(NavigationLabelName.WEATHER);
			UpdateData();
			weatherPanelChanged = true;
			if (this.cityWeatherPanel != null) {
				this.cityWeatherPanel.Visible = false;
			}
			using (Graphics g = CreateGraphics())
				RedrawWeatherPanel(g);

			// 키,트윗, 미투데이로 이동하는 버튼을 활성화
			ToggleSyrorelLinkButtons(true);
		}
		
		/// <summary>
		/// Refreshes tabs after the favourites list changed without forcing a data reread.
		/// </summary>
		public void LocationUpdated() {
			LocationUpdated(false);
		}
		
		/// <summary>
		/// Finds selectedArea in the current favourites by reference. If it was removed, the last
		/// favourite becomes the selection and its data is reread; with no favourites the selection
		/// is cleared. Example: favourites A and B, selected C removed: B is selected at position
		/// 1, tab 0 shows A unchecked, tab 1 shows B checked, tab 2 shows the add label.
		/// </summary>
		public void LocationUpdated(bool forceDataUpdate) {
			int nowSelectedPos = -1;
			for (int i=0; i<mainForm.Config.FavoriteList.Count; i++) {
				if (selectedArea == mainForm.Config.FavoriteList[i]) {
					nowSelectedPos = i;
				}
			}
			
			bool isNeedDataUpdate = false;
			if (nowSelectedPos < 0) {
				if (mainForm.Config.FavoriteList.Count > 0) {
					selectedArea = mainForm.Config.FavoriteList[mainForm.Config.FavoriteList.Count - 1];
					// The loop below checks the new selection's tab, and its forecast is read and
					// drawn after it.
					nowSelectedPos = mainForm.Config.FavoriteList.Count - 1;
					isNeedDataUpdate = true;
				} else {
					selectedArea = null;
				}
			}
			
			for (int i=0; i<tabButtons.Length; i++) {
				if (i < mainForm.Config.FavoriteList.Count) {
					tabButtons[i].Text = mainForm.Config.FavoriteList[i].Dong;
					// Only the selected favourite's tab stays checked.
					tabButtons[i].ButtonStatus = (i == nowSelectedPos) ? ImageButtonStatus.CHECKED : ImageButtonStatus.NORMAL;
					tabButtons[i].ForceRedraw();
					tabButtons[i].Visible = true;
				} else if (i < mainForm.Config.FavoriteList.Count + 1) {
					tabButtons[i].Text = "추가";
					if (tabButtons[i].ButtonStatus == ImageButtonStatus.CHECKED) {
						isNeedDataUpdate = true;
						tabButtons[i].ButtonStatus = ImageButtonStatus.NORMAL;
						tabButtons[i].ForceRedraw();
					}
					tabButtons[i].Visible = true;
				} else {
					if (tabButtons[i].ButtonStatus == ImageButtonStatus.CHECKED) {
						isNeedDataUpdate = true;
						tabButtons[i].ButtonStatus = ImageButtonStatus.NORMAL;
						tabButtons[i].ForceRedraw();
					}
					tabButtons[i].Text = "";
					tabButtons[i].Visible = false;
				}
			}
			
			// The buffer is rebuilt and painted only when the selection moved or the caller forced
			// it; otherwise only the tabs change.
			if (isNeedDataUpdate || forceDataUpdate) {
				UpdateData();
				weatherPanelChanged = true;
				using (Graphics g = CreateGraphics())
					RedrawWeatherPanel(g);
			}
		}
		
		/// <summary>
		/// Switches to the current-location view and rereads the forecast keyed by the current
		/// point. DrawWeatherPanel still needs selectedArea to be non-null before it draws this
		/// forecast.
		/// </summary>
		public void ShowCurrentLocationWeather() {
			this.viewType = WeatherViewType.CURRENT_AREA;
			this.mainForm.ChangeNavigationLabel(NavigationLabelName.WEATHER);
			UpdateData();
			weatherPanelChanged = true;
			if (this.cityWeatherPanel != null) {
				this.cityWeatherPanel.Visible = false;
			}
			ToggleSyrorelLinkButtons(true);

			using (Graphics g = CreateGraphics())
				RedrawWeatherPanel(g);
		}

		/// <summary>
		/// Starts the browser executable read from the registry with a fixed address chosen by the
		/// button name; names without a case are ignored.
		/// </summary>
		void subTabButton_Click(object sender, EventArgs e) {
			Control sendControl = (Control)sender;
			switch (sendControl.Name) {
				case "SYROREL_LINK" :
					Process.Start(defaultBrowser, "http://m.syrorel.go.kr");
					break;

				case "TWITTER_LINK" :
					Process.Start(defaultBrowser ,"http://twitter.com/syrorel_Weather");
					break;

				case "ME2DAY_LINK" :
					Process.Start(defaultBrowser ,"http://me2day.net/syrorel_weather");
					break;

				default:
					break;
				}
		}

		/**
		 * 기본 브라우저를 읽어옴
		 */
		string GetDefaultBrowserPath() {
			string context = ""; // 브라우저 경로
			RegistryKey key = null;
			
			try {
				// Takes the default value of HKCR\http\shell\open\command and keeps only the text
				// before the first space as the executable. Any failure, including a missing key,
				// falls back to "iexplore.exe".
				key= Registry.ClassesRoot.OpenSubKey("http\\shell\\open\\command");
				// The default value holds the open command line; the split keeps only its first
				// space-separated token, so a value of browser.exe -url %1 becomes browser.exe.
				context = (string)key.GetValue(null);

				// context는 / 를 기준으로 파라미터가 존재하는데 필요한 부분은 실행경로다.
				context = context.Split(new Char [] {' '})[0];
			} catch (Exception) {
				context = "iexplore.exe";
			} finally {
				// Runs on both the success and the failure path; key stays null when OpenSubKey
				// found nothing.
				if (key != null) { key.Close(); }
			}
			
			return context;
		}
		
		
		/// <summary>
		/// Asks the owning form to switch to the panel registered under "warnButton".
		/// </summary>
		void warnTextLabel_Click(object sender, EventArgs e) {
			this.mainForm.ChangeTabPanel("warnButton");
		}
		
		/// <summary>
		/// DrawCityWeather and SelectCity read the city weather and the station list, so each is
		/// loaded here when it is still missing or empty before the city view opens.
		/// </summary>
		void cityWeatherButton_Click(object sender, EventArgs e) {
			if (this.mainForm.WeatherCache.Weather == null) { 
				this.mainForm.FetchAndLoadForCityWeather(); 
			}
			if (this.mainForm.Stations == null || this.mainForm.Stations.Stations.Count == 0) {
				this.mainForm.LoadStations(); 
			}
			
			this.viewType = WeatherViewType.MY_AREA;
			
			ShowCityWeather();
		}
				
		/// <summary>
		/// The index comes from the button name's last digit, so "areaTabButton2" gives 1. An index
		/// inside the favourites selects that favourite, checks only its tab, rereads data, hides
		/// the city panel and redraws; the add tab instead sends the form to the add-location
		/// screen.
		/// </summary>
		void areaTabButton_Click(object sender, EventArgs e) {
			ImageButton res = (ImageButton)sender;
			int clickIdx = int.Parse(res.Name.Substring(res.Name.Length - 1)) - 1;
			
			if (clickIdx < mainForm.Config.FavoriteList.Count) {
				this.selectedArea = mainForm.Config.FavoriteList[clickIdx];
				
				for (int i=0; i<tabButtons.Length; i++) {
					if (i == clickIdx) {
						tabButtons[i].ButtonStatus = ImageButtonStatus.CHECKED;
					} else {
						tabButtons[i].ButtonStatus = ImageButtonStatus.NORMAL;
					}
					tabButtons[i].ForceRedraw();
				}
					
				this.viewType = WeatherViewType.MY_AREA;
				UpdateData();
				weatherPanelChanged = true;
				if (this.cityWeatherPanel != null) {
					this.cityWeatherPanel.Visible = false;
				}
				this.mainForm.ChangeNavigationLabel(NavigationLabelName.WEATHER);
				using (Graphics g = CreateGraphics())
					RedrawWeatherPanel(g);
				ToggleSyrorelLinkButtons(true);
			} else {
				mainForm.GotoAddLocation();
			}
		}
		
		/// <summary>
		/// Creates the city panel on first use; every call then shows it, changes the navigation
		/// label, hides the link buttons and rebuilds the province buttons. It does not rebuild the
		/// buffer itself; station weather is drawn once SelectCity runs.
		/// </summary>
		void ShowCityWeather() {
			if (this.cityWeatherPanel == null) {
				this.cityWeatherPanel = new Panel();
				this.cityWeatherPanel.Parent = this;
				// Starts below the background image, so the weather drawn on this control's buffer
				// stays visible above the panel, and ends at the bottom of this control.
				this.cityWeatherPanel.Bounds = new Rectangle(0, weatherAreaBounds.Y + weatherBgHeight, this.Width, this.Height - weatherAreaBounds.Y - weatherBgHeight);
				this.cityWeatherPanel.BackColor = Color.FromArgb(36, 45, 81);
			}

			this.cityWeatherPanel.Visible = true;
			
			this.mainForm.ChangeNavigationLabel(NavigationLabelName.CITYWEATHER);
			ToggleSyrorelLinkButtons(false);
			// An empty parent makes ShowCity list the top-level provinces.
			ShowCity(""); // 시도 리스트를 보여줌
		}
		
		/// <summary>
		/// An unknown station id leaves the view unchanged. Otherwise the tab buttons are released
		/// so no favourite looks pressed, data is reread and the buffer rebuilt; because the city
		/// panel is visible, DrawCityWeather then paints over the weather area after
		/// DrawWeatherPanel.
		/// </summary>
		void SelectCity(string stnId) {
			this.selectedStation = mainForm.Stations.FindStation(stnId);
			if (this.selectedStation == null) { return; }

			foreach (TabImageButton tb in tabButtons) {
				tb.Pressed = false;
			}
			
			UpdateData();
			weatherPanelChanged = true;

			using (Graphics g = CreateGraphics())
				RedrawWeatherPanel(g);
		}
		
		// 키, 트위터, 미투데이 버튼 영역을 보여주거나 숨김
		void ToggleSyrorelLinkButtons(bool vislble) {
			this.syrorelButton.Visible = vislble;
			this.twitterButton.Visible = vislble;
			this.me2dayButton.Visible = vislble;
		}

		/// <summary>
		/// Reads the station tree file on every call and rebuilds the city panel's selection
		/// buttons. An empty parent lists the wide nodes in three columns, named wideSelectButton
		/// plus their index; a province name lists its city children in four columns, named
		/// citySelectButton plus their station id, behind a leading button that returns to the
		/// province list. Any exception is written to standard error and the method stops where it
		/// was.
		/// </summary>
		void ShowCity(string parentArea) {
			try {
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(FileUtils.ReadFileString(mainForm.ApplicationPath + "\\sfc_station_tree.xml", Encoding.UTF8));
				
				XmlElement root = doc.DocumentElement;
				
				// The return button's text is removed here, so clicking that button collapses to
				// an empty parent and shows the province list again.
				parentArea = parentArea.Replace("시도선택", "");
				
				XmlNodeList nodeList;
				int buttonsAlignNum;
				string prefix;
				if (parentArea == null || parentArea.Equals("")) {
					nodeList = root.SelectNodes("//sfc_station_tree/wide");
					buttonsAlignNum = 3;
					prefix = "wideSelectButton";
				} else {
					nodeList = root.SelectNodes("//sfc_station_tree/wide[@name='" + parentArea + "']/city");
					buttonsAlignNum = 4;
					prefix = "citySelectButton";
				}
					
				// Walks backwards so removing a control does not shift the indices not yet
				// visited; only selection buttons are removed, other children of the panel stay.
				for (int c = this.cityWeatherPanel.Controls.Count - 1; c >= 0; c--) {
					Control control = this.cityWeatherPanel.Controls[c];
					if (control.Name.StartsWith("citySelectButton") || control.Name.StartsWith("wideSelectButton")) {
						this.cityWeatherPanel.Controls.Remove(control);
					}
				}

				Rectangle buttonBounds = new Rectangle();
				// Each button is 90% of a column wide and centred in it, with 5% of a column as
				// the vertical gap. Example: ScaleWidth 480 and four columns give columns of 120,
				// buttons 108 wide and a margin of 6.
				buttonBounds.Width = (int)((mainForm.ScaleWidth/buttonsAlignNum) * 0.9);
				buttonBounds.Height = 42;
				int columnWidth = mainForm.ScaleWidth/buttonsAlignNum;
				int margin = (int)((mainForm.ScaleWidth/buttonsAlignNum) * 0.05);

				// Runs one step past the node count: in city mode step 0 draws the return button
				// and steps 1 onward draw the nodes; in province mode step 0 draws nothing.
				for (int i=0; i<nodeList.Count+1; i++) {
					if (i == 0 && prefix.Equals("citySelectButton")) {
						buttonBounds.X = columnWidth*(i%buttonsAlignNum) + (columnWidth - buttonBounds.Width)/2;
						// Slot n goes to column n mod columns and row n div columns, with Y = row
						// × 42 + (row + 1) × margin.
						buttonBounds.Y = i/buttonsAlignNum*buttonBounds.Height + (i/buttonsAlignNum + 1)*margin;
						
						BorderImageButton subToolbarBtn = new BorderImageButton();
						subToolbarBtn = new BorderImageButton();
						subToolbarBtn.Parent = cityWeatherPanel;
						subToolbarBtn.Bounds = new Rectangle(buttonBounds.X, buttonBounds.Y, buttonBounds.Width, buttonBounds.Height);
						subToolbarBtn.ForeColor = Color.White;
						subToolbarBtn.Text = "시도선택";
						subToolbarBtn.BackgroundImage = this.borderButtonGrayBackImage;
						subToolbarBtn.PressedImage = this.borderButtonGrayOverImage;
						subToolbarBtn.Font = new Font(FontFamily.GenericSerif, 8, FontStyle.Regular);
						// Named with the province prefix so citySelectButton_Click passes its text
						// to ShowCity instead of treating it as a station.
						subToolbarBtn.Name = "wideSelectButton1"; // 충돌 방지를 위해 citySelectButton 사용하지 않음
						subToolbarBtn.Click += new EventHandler(citySelectButton_Click);
					}
					
					if (i > 0) {
						XmlNode node = nodeList[i-1];
						int idx;
						if (prefix.Equals("citySelectButton")) {
							// In city mode entries start at slot 1, after the return button; in
							// province mode they start at slot 0. Example with four columns and
							// margin 6: slot 5 is column 1, row 1, so X = 126 and Y = 54.
							idx = i;
						} else {
							idx = i-1;
						}
						
						string name;
						string cityId;
						if (node.Name.Equals("wide")) {
							name = node.Attributes["name"].Value;
							// Province buttons carry only their index in the name; the click
							// handler looks them up again by their Text.
							cityId = idx+"";
						} else {
							// City nodes give the station id from their stnId attribute and the
							// label from the value of their first child node.
							cityId = node.Attributes["stnId"].Value;
							name = node.FirstChild.Value;
						}
						
						buttonBounds.X = columnWidth*(idx%buttonsAlignNum) + (columnWidth - buttonBounds.Width)/2;
						buttonBounds.Y = idx/buttonsAlignNum*buttonBounds.Height + (idx/buttonsAlignNum + 1)*margin;
						
						BorderImageButton subToolbarBtn = new BorderImageButton();;
						subToolbarBtn = new BorderImageButton();
						subToolbarBtn.Parent = cityWeatherPanel;
						subToolbarBtn.Bounds = new Rectangle(buttonBounds.X, buttonBounds.Y, buttonBounds.Width, buttonBounds.Height);
						subToolbarBtn.ForeColor = Color.White;
						subToolbarBtn.Text = name;
						subToolbarBtn.BackgroundImage = this.borderButtonBlueBackImage;
						subToolbarBtn.PressedImage = this.borderButtonBlueOverImage;
						subToolbarBtn.Font = new Font(FontFamily.GenericSerif, 8, FontStyle.Regular);
						subToolbarBtn.Name = prefix + cityId;
						subToolbarBtn.Click += new EventHandler(citySelectButton_Click);
					}
				}
			} catch (Exception e) {
				Console.Error.WriteLine(e.Message);
			}
		}
		
		/// <summary>
		/// Station buttons hand their name suffix to SelectCity as the station id; province buttons
		/// and the return button reload the list with their own text.
		/// </summary>
		void citySelectButton_Click(object sender, EventArgs e) {
			BorderImageButton subToolbarBtn = (BorderImageButton)sender;
			if (subToolbarBtn.Name.StartsWith("citySelectButton")) {
				SelectCity(subToolbarBtn.Name.Replace("citySelectButton", ""));
			} else {
				ShowCity(subToolbarBtn.Text);
			}
		}
		
		/// <summary>
		/// Draws one station's observations over the weather area; it returns without drawing when
		/// no station is selected or the cached weather has no entry for it.
		/// </summary>
		void DrawCityWeather(Graphics gx) {
			if (this.selectedStation == null) { return; }
			
			StationWeather sw = this.mainForm.WeatherCache.Weather.GetStation(this.selectedStation.StnId);
			if (sw == null) { return; }
			
			DateTime tmfc = StringUtils.ParseTmfc(this.mainForm.WeatherCache.Weather.Tm);
			
			Image weatherIcon = null;
			
			// 기상청 날씨하고 동네예보하고 가지고 있는 이미지가 다르기 때문에 그것을 처리하기 위한 로직
			// 기상청 예보중에서 맑음, 구름조금, 구름많음는 동네예보하고 다른 매칭을 제공하고 있기 때문에
			// 야간과 주간에 대한 판단을 통해 별도 이미지를 제공하도록 한다.
			int hour = tmfc.Hour;
			// Hours 6 to 20 count as day. At night only icon codes 01 to 03 get the "_N" variant,
			// so hour 22 with icon "02" uses "DB02_N" and icon "04" uses "DB04".
			if (hour >= 6 && hour < 21) { // 주간
				weatherIcon = this.mainForm.GetWeatherBg("DB" + sw.Icon);
			} else {
				if (sw.Icon.Equals("01") || sw.Icon.Equals("02") || sw.Icon.Equals("03")) { // 야간 
					weatherIcon = this.mainForm.GetWeatherBg("DB" + sw.Icon + "_N");
				} else {
					weatherIcon = this.mainForm.GetWeatherBg("DB" + sw.Icon);
				}
			}
			
			Rectangle srcRectangle = new Rectangle(0, 0, weatherIcon.Width, weatherIcon.Height);

			// Scales the background to the area's width and keeps its aspect ratio: a 480×230
			// image drawn 320 wide gives 230 × 320 / 480 = 153.
			int heightBg = (int)(weatherIcon.Height * weatherAreaBounds.Width / weatherIcon.Width);
			
			Rectangle targetRectangle = new Rectangle(weatherAreaBounds.X, weatherAreaBounds.Y, weatherAreaBounds.Width, heightBg);

			gx.DrawImage(weatherIcon, targetRectangle, srcRectangle, GraphicsUnit.Pixel);
			// The overlay is centred vertically on the scaled background and blended at constant
			// alpha 200 of 255.
			DrawAlpha(gx, alphaBg, 200, weatherAreaBounds.X, weatherAreaBounds.Y + (heightBg-alphaBg.Height)/2);
			
			SizeF sz;
			int yStart = weatherAreaBounds.Y + (heightBg-alphaBg.Height)/2;
			// Margins scale with the overlay: an overlay 200 high gives a margin of 5.
			int margin = (int)(alphaBg.Height/40d);
			int yPoint = yStart + margin*3;
			
			int xPoint;
			
			// 특별시,광역시
			sz = gx.MeasureString(selectedStation.StnName, nowTextFont);
			// Centred over the overlay's width, which lines up with the area because
			// weatherAreaBounds.X is 0.
			gx.DrawString(selectedStation.StnName, nowTextFont, whiteBrush, (int)((alphaBg.Width - sz.Width) / 2), yPoint);
			yPoint += (int)(sz.Height) + margin*2;
			
			// 현재 온도
			xPoint = margin*5;
			string ta = sw.Ta + "℃";
			sz = gx.MeasureString(ta, nowTempFont);
			gx.DrawString(ta, nowTempFont, whiteBrush, xPoint, yPoint);
			int nextXPoint = xPoint + (int)sz.Width + margin*2;
			int lastYPoint = (int)sz.Height;
			
 			// 현재 날씨
			sz = gx.MeasureString(sw.Desc, nowWeatherFont);
			// Moves down by the temperature height less 1.1 times the description height, so the
			// description's bottom lines up roughly with the larger temperature text beside it.
			yPoint += lastYPoint - (int)(sz.Height*1.1);
			gx.DrawString(sw.Desc, nowWeatherFont, whiteBrush, nextXPoint, yPoint);
			lastYPoint = (int)sz.Height;
			
			// 풍향
			sz = gx.MeasureString("풍향", nowTextFontBold);
			yPoint += lastYPoint + margin*3;
			gx.DrawString("풍향", nowTextFontBold, blueBrush, xPoint, yPoint);
			lastYPoint = (int)sz.Height;
			
			nextXPoint = xPoint + (int)sz.Width + margin*2;
			sz = gx.MeasureString(WeatherCache.GetWdEnToKor(sw.Wd), nowTextFont);
			gx.DrawString(WeatherCache.GetWdEnToKor(sw.Wd), nowTextFont, whiteBrush, nextXPoint, yPoint);
			lastYPoint = (int)sz.Height;
			
			// 습도
			nextXPoint = nextXPoint + (int)sz.Width + margin*2;
			sz = gx.MeasureString("습도", nowTextFontBold);
			gx.DrawString("습도", nowTextFontBold, blueBrush, nextXPoint, yPoint);
			lastYPoint = (int)sz.Height;
			
			nextXPoint = nextXPoint + (int)sz.Width + margin*2;
			// An empty humidity string shows "-" instead of a percentage.
			sz = gx.MeasureString((sw.Hm.Equals("") ? "-" : sw.Hm + "%"), nowTextFont);
			gx.DrawString((sw.Hm.Equals("") ? "-" : sw.Hm + "%"), nowTextFont, whiteBrush, nextXPoint, yPoint);
			lastYPoint = (int)sz.Height;
			
			// 풍속
			sz = gx.MeasureString("풍속", nowTextFontBold);
			yPoint += lastYPoint + margin;
			gx.DrawString("풍속", nowTextFontBold, blueBrush, xPoint, yPoint);
			lastYPoint = (int)sz.Height;
			
			nextXPoint = xPoint + (int)sz.Width + margin*2;
			sz = gx.MeasureString(sw.Ws + "m/s", nowTextFont);
			gx.DrawString(sw.Ws + "m/s", nowTextFont, whiteBrush, nextXPoint, yPoint);
			lastYPoint = (int)sz.Height;
			
			// 적설량
			if (!sw.SdDay.Equals("")) {
				sz = gx.MeasureString("적설량", nowTextFontBold);
				yPoint += lastYPoint + margin;
				gx.DrawString("적설량", nowTextFontBold, blueBrush, xPoint, yPoint);
				lastYPoint = (int)sz.Height;
				
				nextXPoint = xPoint + (int)sz.Width + margin*2;
				sz = gx.MeasureString(sw.SdDay + "cm", nowTextFont);
				gx.DrawString(sw.SdDay + "cm", nowTextFont, whiteBrush, nextXPoint, yPoint);
				lastYPoint = (int)sz.Height;
			}
			
			// 강수량
			if (!sw.RnHr1.Equals("")) {
				sz = gx.MeasureString("강수량", nowTextFontBold);
				yPoint += lastYPoint + margin;
				gx.DrawString("강수량", nowTextFontBold, blueBrush, xPoint, yPoint);
				lastYPoint = (int)sz.Height;
				
				nextXPoint = xPoint + (int)sz.Width + margin*2;
				sz = gx.MeasureString(sw.RnHr1 + "mm", nowTextFont);
				gx.DrawString(sw.RnHr1 + "mm", nowTextFont, whiteBrush, nextXPoint, yPoint);
				lastYPoint = (int)sz.Height;
			}
			
			// The slash is escaped so the format writes a literal "/" instead of the culture's
			// date separator.
			string dateStr = tmfc.ToString("MM\\/dd HH:mm") + " 현재";
			
			sz = gx.MeasureString(dateStr, nowTextFontBold);
			// Placed from the image's own height rather than heightBg, so it sits at the bottom
			// right of the background only when the image is drawn at its own size.
			yPoint = weatherAreaBounds.Y + weatherIcon.Height - (int)sz.Height - margin*2;
			xPoint = weatherAreaBounds.Width - (int)sz.Width - margin*2;
			gx.DrawString(dateStr, nowTextFontBold, whiteBrush, xPoint, yPoint);
		}
		
		/// <summary>
		/// Draws a neighbourhood forecast: a background picked from the first forecast entry, the
		/// overlay with place, temperature and detail rows, then three rows of the short-range
		/// forecast below. It reads OdamData.Data[0] directly, so that list must have at least one
		/// entry.
		/// </summary>
		void DrawDongWeather(DongnaeInfo selectedInfo, Graphics gx) {
			Image weatherIcon = null;
			
			DateTime tmfc = StringUtils.ParseTmfc(selectedInfo.OdamData.Tm);
			int hour = tmfc.Hour;
			
			// 기상청 날씨하고 동네예보하고 가지고 있는 이미지가 다르기 때문에 그것을 처리하기 위한 로직
			// 기상청 예보중에서 맑음, 구름조금, 구름많음는 동네예보하고 다른 매칭을 제공하고 있기 때문에
			// 야간과 주간에 대한 판단을 통해 별도 이미지를 제공하도록 한다.
			if (hour >= 6 && hour < 21) { // 주간
				weatherIcon = this.mainForm.GetWeatherBg(WeatherCache.GetDFSWfCode(selectedInfo.OdamData.Data[0].Sky, selectedInfo.OdamData.Data[0].Pty));
			} else {
				// At night the "_N" variant is used only when the precipitation code is "0";
				// otherwise the day image is kept.
				if (selectedInfo.OdamData.Data[0].Pty.Equals("0")) { // 야간 
					weatherIcon = this.mainForm.GetWeatherBg(WeatherCache.GetDFSWfCode(selectedInfo.OdamData.Data[0].Sky, selectedInfo.OdamData.Data[0].Pty) + "_N");
				} else {
					weatherIcon = this.mainForm.GetWeatherBg(WeatherCache.GetDFSWfCode(selectedInfo.OdamData.Data[0].Sky, selectedInfo.OdamData.Data[0].Pty));
				}
			}
			
			Rectangle srcRectangle = new Rectangle(0, 0, weatherIcon.Width, weatherIcon.Height);

			int heightBg = (int)(weatherIcon.Height * weatherAreaBounds.Width / weatherIcon.Width);
			Rectangle targetRectangle = new Rectangle(weatherAreaBounds.X, weatherAreaBounds.Y, weatherAreaBounds.Width, heightBg);
			
			gx.DrawImage(weatherIcon, targetRectangle, srcRectangle, GraphicsUnit.Pixel);
			DrawAlpha(gx, alphaBg, 200, weatherAreaBounds.X, weatherAreaBounds.Y + (heightBg-alphaBg.Height)/2);
			
			DigitalForecast odamData = selectedInfo.OdamData;

			SizeF sz;
			int xPoint;
			int yPoint;

			int yStart = weatherAreaBounds.Y + (heightBg-alphaBg.Height)/2;
			int margin = (int)(alphaBg.Height/40d);
			yPoint = yStart + margin*3;
			
			// 특별시,광역시
			if (this.viewType == WeatherViewType.CURRENT_AREA) {
				sz = gx.MeasureString(mainForm.WeatherCache.CurrentDfsPoint.Sido + " " + mainForm.WeatherCache.CurrentDfsPoint.Gugun, nowTextFont);
				
				gx.DrawString(mainForm.WeatherCache.CurrentDfsPoint.Sido + " " + mainForm.WeatherCache.CurrentDfsPoint.Gugun, nowTextFont, whiteBrush, (int)((alphaBg.Width - sz.Width)/2), yPoint);
			} else {
				sz = gx.MeasureString(selectedArea.Sido + " " + selectedArea.Gugun, nowTextFont);
				
				gx.DrawString(selectedArea.Sido + " " + selectedArea.Gugun, nowTextFont, whiteBrush, (int)((alphaBg.Width - sz.Width)/2), yPoint);
			}
			yPoint += (int)(sz.Height) + margin;
			
			// 동
			if (this.viewType == WeatherViewType.CURRENT_AREA) {
				sz = gx.MeasureString(mainForm.WeatherCache.CurrentDfsPoint.Dong + "(현위치)", nowTextFont);
				
				gx.DrawString(mainForm.WeatherCache.CurrentDfsPoint.Dong + "(현위치)", nowTextFont, whiteBrush, (int)((alphaBg.Width - sz.Width)/2), yPoint);
			} else {
				sz = gx.MeasureString(selectedArea.Dong, nowTextFont);
				
				gx.DrawString(selectedArea.Dong, nowTextFont, whiteBrush, (int)((alphaBg.Width - sz.Width)/2), yPoint);
			}
			yPoint += (int)(sz.Height) + margin*2;
			
			xPoint = margin*5;
			// The break at the end of the body means only the first forecast entry is drawn.
			foreach (DigitalForecastData forecast in odamData.Data) {
				// 현재 온도
				string ta = forecast.Temp + "℃";
				sz = gx.MeasureString(ta, nowTempFont);
				gx.DrawString(ta, nowTempFont, whiteBrush, xPoint, yPoint);
				
				int nextXPoint = xPoint + (int)sz.Width + margin*2;
				int lastYPoint = (int)sz.Height;
				
				// 현재 날씨
				sz = gx.MeasureString(forecast.WfKor, nowWeatherFont);
				yPoint += lastYPoint - (int)(sz.Height*1.1);
				gx.DrawString(forecast.WfKor, nowWeatherFont, whiteBrush, nextXPoint, yPoint);
				lastYPoint = (int)sz.Height;
				
				// 풍향
				sz = gx.MeasureString("풍향", nowTextFontBold);
				yPoint += lastYPoint + margin*3;
				gx.DrawString("풍향", nowTextFontBold, blueBrush, xPoint, yPoint);
				lastYPoint = (int)sz.Height;
				
				nextXPoint = xPoint + (int)sz.Width + margin*2;
				sz = gx.MeasureString(forecast.WdKor, nowTextFont);
				gx.DrawString(forecast.WdKor, nowTextFont, whiteBrush, nextXPoint, yPoint);
				lastYPoint = (int)sz.Height;
				
				// 습도
				nextXPoint = nextXPoint + (int)sz.Width + margin*2;
				sz = gx.MeasureString("습도", nowTextFontBold);
				gx.DrawString("습도", nowTextFontBold, blueBrush, nextXPoint, yPoint);
				lastYPoint = (int)sz.Height;
				
				nextXPoint = nextXPoint + (int)sz.Width + margin*2;
				sz = gx.MeasureString(forecast.Reh + "%", nowTextFont);
				gx.DrawString(forecast.Reh + "%", nowTextFont, whiteBrush, nextXPoint, yPoint);
				lastYPoint = (int)sz.Height;
				
				// 풍속
				sz = gx.MeasureString("풍속", nowTextFontBold);
				yPoint += lastYPoint + margin;
				gx.DrawString("풍속", nowTextFontBold, blueBrush, xPoint, yPoint);
				lastYPoint = (int)sz.Height;
				
				nextXPoint = xPoint + (int)sz.Width + margin*2;
				sz = gx.MeasureString(forecast.Ws + "m/s", nowTextFont);
				gx.DrawString(forecast.Ws + "m/s", nowTextFont, whiteBrush, nextXPoint, yPoint);
				lastYPoint = (int)sz.Height;

				// A precipitation code of "3" captions the row as hourly snowfall, any other as
				// hourly rainfall; the value shown is Rn1Kor in both cases.
				if ("3".Equals(forecast.Pty)) {
					sz = gx.MeasureString("1시간 적설량", nowTextFontBold);
					yPoint += lastYPoint + margin;
					gx.DrawString("1시간 적설량", nowTextFontBold, blueBrush, xPoint, yPoint);
					lastYPoint = (int)sz.Height;
				} else {
					// 강수량
					sz = gx.MeasureString("1시간 강수량", nowTextFontBold);
					yPoint += lastYPoint + margin;
					gx.DrawString("1시간 강수량", nowTextFontBold, blueBrush, xPoint, yPoint);
					lastYPoint = (int)sz.Height;
				}
				
				nextXPoint = xPoint + (int)sz.Width + margin*2;
				sz = gx.MeasureString(forecast.Rn1Kor, nowTextFont);
				gx.DrawString(forecast.Rn1Kor, nowTextFont, whiteBrush, nextXPoint, yPoint);
				lastYPoint = (int)sz.Height;
				
				string dateStr = tmfc.ToString("MM\\/dd HH:mm") + " 현재";
				
				sz = gx.MeasureString(dateStr, nowTextFontBold);
				yPoint = weatherAreaBounds.Y + weatherIcon.Height - (int)sz.Height - margin*2;
				xPoint = weatherAreaBounds.Width - (int)sz.Width - margin*2;
				gx.DrawString(dateStr, nowTextFontBold, whiteBrush, xPoint, yPoint);
				
				break;
			}
			
			// Three rows start right under the background at its unscaled height, each boxSize
			// high; ScaleWidth 480 gives boxSize 55, so rows start 0, 55 and 110 pixels below it.
			DigitalForecast forecastList = selectedInfo.VsrtData;
			
			Color boxWhite = Color.FromArgb(40, 59, 121);
			Rectangle boxRectangle = new Rectangle();
			int posY = weatherAreaBounds.Y + weatherIcon.Height;
			int width = weatherIcon.Width;
			int boxSize = (int)(mainForm.ScaleWidth/8.72);
			for (int i=0; i<3; i++) {
				Color color = boxWhite;
				SolidBrush brush = new SolidBrush(color);

				try {
					boxRectangle.X = 0;
					boxRectangle.Y = posY + boxSize * i;
					boxRectangle.Width = width;
					boxRectangle.Height = boxSize;

					// Each row is filled with the base colour, then a dark line and a lighter line
					// one pixel apart are drawn along its top edge.
					gx.FillRectangle(brush, boxRectangle);
				} finally {
					if (brush != null) { brush.Dispose(); }
				}
				
				using (Pen boxBorderPen = new Pen(Color.FromArgb(12, 15, 14))) {
					gx.DrawLine(boxBorderPen, 0, boxRectangle.Top, boxRectangle.Right, boxRectangle.Top);
				}
				
				using (Pen boxBorderPen = new Pen(Color.FromArgb(47, 65, 128))) {
					gx.DrawLine(boxBorderPen, 0, boxRectangle.Top + 1, boxRectangle.Right, boxRectangle.Top + 1);
				}
				// Rows are always drawn, but text and icons only for as many short-range entries
				// as exist, up to three.
				if (i < forecastList.Data.Count) {
					DigitalForecastData vsrtForecast = forecastList.Data[i];
					// Converts the 24-hour value to a 12-hour label: 13 gives the afternoon prefix
					// with 1, 0 gives the morning prefix with 12, and 12 gives the afternoon
					// prefix with 12.
					int hourNum = StringUtils.ParseInt(vsrtForecast.Hour);
					string timeSuffix = (hourNum < 12) ? "오전 " : "오후 ";
					int posTimeNum = hourNum % 12;
					if (posTimeNum == 0) posTimeNum = 12;
					string hourText = timeSuffix + posTimeNum + "시";
					sz = gx.MeasureString(hourText, nowWeatherFont);
					yPoint = posY + boxSize*i + (boxSize-(int)sz.Height)/2;
					// The left padding equals the text's vertical slack, so the left gap matches
					// the top gap.
					xPoint = (boxSize-(int)sz.Height)/2;
					gx.DrawString(hourText, nowWeatherFont, whiteBrush, xPoint, yPoint);
					
					xPoint = xPoint + (int)sz.Width + margin*4;
					sz = gx.MeasureString(">", nowTextFontBold);
					yPoint = posY + boxSize*i + (boxSize-(int)sz.Height)/2;
					gx.DrawString(">", nowTextFontBold, whiteBrush, xPoint, yPoint);
					
					xPoint = xPoint + (int)sz.Width + margin*2;
					// Uses the same night boundary as the backgrounds, before 6 or from 21, and
					// the "_N" icon only when the precipitation code is "0".
					if (hourNum < 6 || hourNum >= 21) { // 야간
						if (vsrtForecast.Pty.Equals("0")) { // 야간시 맑은 경우
							weatherIcon = mainForm.GetWeatherIcon(WeatherCache.GetDFSWfCode(vsrtForecast.Sky, vsrtForecast.Pty) + "_N");
							
							gx.DrawImage(weatherIcon, xPoint, posY + boxSize*i + (boxSize - weatherIcon.Height)/2);
						} else {
							weatherIcon = mainForm.GetWeatherIcon(WeatherCache.GetDFSWfCode(vsrtForecast.Sky, vsrtForecast.Pty));
							gx.DrawImage(weatherIcon, xPoint, posY + boxSize*i + (boxSize - weatherIcon.Height)/2);
						}
					} else {
						weatherIcon = mainForm.GetWeatherIcon(WeatherCache.GetDFSWfCode(vsrtForecast.Sky, vsrtForecast.Pty));
						gx.DrawImage(weatherIcon, xPoint, posY + boxSize*i + (boxSize - weatherIcon.Height)/2);
					}

					xPoint = xPoint + weatherIcon.Width + margin*2;
					sz = gx.MeasureString(vsrtForecast.WfKor, nowWeatherFont);
					yPoint = posY + boxSize*i + (boxSize-(int)sz.Height)/2;
					gx.DrawString(vsrtForecast.WfKor, nowWeatherFont, whiteBrush, xPoint, yPoint);
					
					xPoint = xPoint + (int)sz.Width + margin*2;
					sz = gx.MeasureString(vsrtForecast.Rn1Kor, nowWeatherFont);
					gx.DrawString(vsrtForecast.Rn1Kor, nowWeatherFont, whiteBrush, xPoint, yPoint);
				}
			}
		}
		
		/// <summary>
		/// Paints from the buffer, which is rebuilt only when weatherPanelChanged is set.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e) {
			Graphics gx = e.Graphics;
			RedrawWeatherPanel(gx);
			 
			base.OnPaint(e);
		}
		
		/// <summary>
		/// Creates the 32-bit buffer on the first call. While the flag is set it draws the base
		/// panel and, if the city panel is visible, the station weather on top, then disposes the
		/// drawing surface before copying the buffer to the target.
		/// </summary>
		void RedrawWeatherPanel(Graphics gPanel) {
			if (this.weatherPanelBuffer == null) {
				this.weatherPanelBuffer = new Bitmap(this.Width, this.Height, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
			}
			
			if (weatherPanelChanged) {
				Graphics gx = Graphics.FromImage(this.weatherPanelBuffer);
				
				DrawWeatherPanel(gx);
				
				if (this.cityWeatherPanel != null && this.cityWeatherPanel.Visible) {
					DrawCityWeather(gx);
				}
				gx.Dispose();
				
				weatherPanelChanged = false;
			}

			gPanel.DrawImage(this.weatherPanelBuffer, 0, 0);
		}

		/// <summary>
		/// Looks up the forecast cache by the key X_Y, so the point 60, 127 gives "60_127"; cache
		/// entries must be DongnaeInfo for the cast to hold. When nothing is cached and a favourite
		/// is selected, it fetches for the same point and reads again. In the favourite view with
		/// no selection, selectedInfo keeps its previous value.
		/// </summary>
		void UpdateData() {
			if (viewType == WeatherViewType.CURRENT_AREA) {
				selectedInfo = (DongnaeInfo)mainForm.WeatherCache.DigitalForecastCache[mainForm.WeatherCache.CurrentDfsPoint.X + "_" + mainForm.WeatherCache.CurrentDfsPoint.Y];
			} else if (selectedArea != null) {
				selectedInfo = (DongnaeInfo)mainForm.WeatherCache.DigitalForecastCache[selectedArea.X + "_" + selectedArea.Y];
			}
			
			// The fetch runs only while a favourite is selected, even in the current-location
			// view, so that view with no favourites never fetches.
			if (selectedInfo == null && selectedArea != null) {	// 동네예보 요청
				if (viewType == WeatherViewType.CURRENT_AREA) {
					mainForm.FetchAndLoadMyDfsWeather(mainForm.WeatherCache.CurrentDfsPoint.X, mainForm.WeatherCache.CurrentDfsPoint.Y);
					selectedInfo = (DongnaeInfo)mainForm.WeatherCache.DigitalForecastCache[mainForm.WeatherCache.CurrentDfsPoint.X + "_" + mainForm.WeatherCache.CurrentDfsPoint.Y];
				} else {
					mainForm.FetchAndLoadMyDfsWeather(selectedArea.X, selectedArea.Y);
					selectedInfo = (DongnaeInfo)mainForm.WeatherCache.DigitalForecastCache[selectedArea.X + "_" + selectedArea.Y];
				}
			}
		}
		
		/// <summary>
		/// Clears the buffer with the base colour, draws black lines along the top and bottom of
		/// the warning strip and a 2-pixel line at the tab bar's bottom, then stretches the toolbar
		/// background to the control's width.
		/// </summary>
		void DrawWeatherPanel(Graphics gx) {
			gx.Clear(Color.FromArgb(40, 59, 121));

			using (Pen boxBorderPen = new Pen(Color.Black)) {
				gx.DrawLine(boxBorderPen, warningAreaBounds.X, warningAreaBounds.Y, warningAreaBounds.Width - 1, warningAreaBounds.Y);
				gx.DrawLine(boxBorderPen, warningAreaBounds.X, warningAreaBounds.Y + warningAreaBounds.Height - 1, warningAreaBounds.Width, warningAreaBounds.Y + warningAreaBounds.Height - 1);
			}
			
			using (Pen boxBorderPen3 = new Pen(Color.FromArgb(53, 80, 169), 2)) {
				gx.DrawLine(boxBorderPen3, tabAreaBounds.X, tabAreaBounds.Y + tabAreaBounds.Height - 2, tabAreaBounds.Width, tabAreaBounds.Y + tabAreaBounds.Height - 2);
			}
			
			Rectangle srcRectangle = new Rectangle(0, 0, subToolbarBg.Width, subToolbarBg.Height);
			Rectangle targetRectangle = new Rectangle(subToolbarBounds.X, subToolbarBounds.Y, this.Width, subToolbarBg.Height);
			gx.DrawImage(subToolbarBg, targetRectangle, srcRectangle, GraphicsUnit.Pixel);
			
			// Neighbourhood weather is drawn only while a favourite is selected, even in the
			// current-location view, and only when its forecast could be read.
			if (selectedArea != null && selectedInfo != null) {
		  	DrawDongWeather(selectedInfo, gx);
			}
		}
		
		/// <summary>
		/// Blends the whole image onto the target through the Win32 AlphaBlend call: BlendOp 0 is
		/// source-over and AlphaFormat 0 ignores per-pixel alpha, so transp alone sets the opacity.
		/// Both device contexts are released before either Graphics is used again.
		/// </summary>
		void DrawAlpha(Graphics gx, Image image, byte transp, int x, int y) {
			using (Graphics g2 = Graphics.FromImage(image)) {
				IntPtr graphicsHdc = gx.GetHdc();
				IntPtr alphaImgHdc = g2.GetHdc();
				
				BlendFunction bf = new BlendFunction();
				bf.BlendOp = 0;
				bf.BlendFlags = 0;
				bf.SourceConstantAlpha = transp;
				bf.AlphaFormat = 0;
				
				PlatformAPIs.AlphaBlend(graphicsHdc, x, y, image.Width, image.Height, alphaImgHdc, 0, 0, image.Width, image.Height, bf);
				gx.ReleaseHdc(graphicsHdc);
				g2.ReleaseHdc(alphaImgHdc);
			}
		}
		
		/// <summary>
		/// Disposes the brushes, fonts and buffer this control created, then lets the base class
		/// dispose the child controls.
		/// </summary>
		protected override void Dispose(bool disposing)	{
			if (whiteBrush != null) { ((Brush)whiteBrush).Dispose(); }
			if (blueBrush != null) { ((Brush)blueBrush).Dispose(); }
			if (nowTextFont != null) { nowTextFont.Dispose(); }
			if (nowTextFontBold != null) { nowTextFontBold.Dispose(); }
			if (nowTempFont != null) { nowTempFont.Dispose(); }
			if (nowWeatherFont != null) { nowWeatherFont.Dispose(); }
			if (weatherPanelBuffer != null) { weatherPanelBuffer.Dispose(); }
			
			base.Dispose(disposing);
		}
	}
}
