/*
 * Main window of a mobile weather client, with a top navigator bar, a bottom bar of four tab
 * buttons and a content area between them. Each tab panel is created the first time it is needed
 * and then reused, and switching tabs changes which panel is visible and which title image the
 * navigator shows. On Load the form reads SystemConfig.xml, adding a default favorite if the list
 * is empty. It then builds both bars and creates a WeatherSync and a WeatherCache from the same
 * config and repository path. Every FetchAndLoad method calls a WeatherSync fetch and then the
 * matching WeatherCache load under a wait cursor. The location button blocks until a
 * CurrentLocation worker finishes, converts the position with GridConverter and picks the nearest
 * entry of the dong list, which is loaded on demand.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.WindowsMobile.Samples.Location;
using TelsaVo.Native;
using TelsaVo.UI;
using System.IO;
using System.Reflection;

namespace TelsaVo {
	/// <summary>
	/// Summary description for WeatherForm.
	/// </summary>
	public class WeatherForm : Form {

		// 사용자 컨텐츠용 패널
		private WeatherPanel weatherPanel;
		/// <summary>
		/// These panels start null and are created by the GetXxxPanel methods. ChangeTabPanel tests
		/// the field for null before calling the getter, so InitStatus is skipped the first time a
		/// panel is shown.
		/// </summary>
		private WarningPanel warningPanel;
		private ForecastPanel forecastPanel;
		private ConfigPanel configPanel;

		// 현 프로그램의 절대 경로
		private string applicationPath;

		// 캐시 저장소 경로
		private string repositaryPath;

		// 단말 기기 크기
		private Rectangle deviceBounds;

		// Config 객체
		private SystemConfig config;

		// 지점정보 리스트
		private StationList stations;

		// 날씨 캐시 객체
		private WeatherCache weatherCache;

		// 날씨 동기 로드 객체
		private WeatherSync weatherSync;

		// 상단 네비게이션 BG
		private Image navigatorBg;
		// 상단 네비게이션 갱신버튼
		private ImageButton reloadButton;
		// 상단 네비게이션 현위치버튼
		private ImageButton currentLocationButton;
		// 상단 네비게이션 라벨
		private ImageLabel navigatorWeatherLabel;
		/// <summary>
		/// Navigator title images are loaded once in CreateNavigation. ChangeNavigationLabel swaps
		/// them into navigatorWeatherLabel as its background.
		/// </summary>
		private Image weatherLabelImage;
		private Image warningLabelImage;
		private Image forecastLabelImage;
		private Image weekLabelImage;
		private Image configLabelImage;
		private Image cityweatherLabelImage;
		private Image infoLabelImage;

		// 하단 tab 버튼
		private ImageButton warnButton;
		/// <summary>
		/// Each tab button's Name is the string ChangeTabPanel switches on, so renaming a button
		/// without updating the switch cuts its tab off.
		/// </summary>
		private ImageButton weatherButton;
		private ImageButton forecastButton;
		private ImageButton configButton;

		// 하단 tab BG
		private Image toolbarBg;

		// 동네예보 리스트
		private DfsPointList dongnaeList;
		// 동네예보 Background Loader
		private Thread dongLoader;
		// GPS 라이브러리 override
		private CurrentLocation myLocation;

		// 중위 경도 -> 격자 변환
		private GridConverter gridConverter = new GridConverter();

		// 스플래쉬 화면 핸들
		private IntPtr splashScreenHandle;

		// 논리적 가로 픽셀
		private int scaleWidth = 480;

		// Get && Set 모듈
		//------------------------------------------------------------------------------------------

		public string ApplicationPath {
			get { return this.applicationPath; }
			set { this.applicationPath = value; }
		}

		/// <summary>
		/// Set only in the constructor, as applicationPath plus \Repositary. WeatherSync,
		/// WeatherCache and RemoveFavorite all build cache paths under it.
		/// </summary>
		public string RepositaryPath {
			get { return this.repositaryPath; }
		}

		/// <summary>
		/// A copy of the form's Bounds, taken in the constructor after InitializeComponent has
		/// sized the form. The toolbar layout uses its Width and Height.
		/// </summary>
		public Rectangle DeviceBounds {
			get { return this.deviceBounds; }
		}

		public SystemConfig Config {
			get { return this.config; }
		}

		public StationList Stations {
			get { return this.stations; }
			set { this.stations = value; }
		}

		internal WeatherCache WeatherCache {
			get { return this.weatherCache; }
		}

		/// <summary>
		/// Always 480 once the constructor finishes. It is passed to every ImageFactory.GetImage
		/// call to choose the image scale.
		/// </summary>
		public int ScaleWidth {
			get { return this.scaleWidth; }
		}

		/// <summary>
		/// Stays null until LoadDongInfo runs. Use GetDongnaeList when the list is needed, because
		/// it loads the list on demand.
		/// </summary>
		public DfsPointList DongnaeList {
			get { return this.dongnaeList; }
		}

		public Thread DongLoader {
			get { return this.dongLoader; }
		}

		/// <summary>
		/// These are designer-created panels: navigatorPanel docks to the top and tabPanel to the
		/// bottom. contentPanel fills the rest and parents the tab panels.
		/// </summary>
		private System.Windows.Forms.MainMenu mainMenu;
		private Panel tabPanel;
		private Panel navigatorPanel;
		private Panel contentPanel;

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Keeps the splash window handle for WeatherForm_Activated and builds the designer
		/// controls. It then takes the install directory from the full path of the assembly's first
		/// module.
		/// </summary>
		public WeatherForm(IntPtr windowHandle) {
			this.splashScreenHandle = windowHandle;

			// Required for Windows Form Designer support

			InitializeComponent();

			// 현재 수행중인 모든 디렉토리 정보를 수집한다.
			this.applicationPath =
				Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
			// Used as the root directory for cached weather files.
			this.repositaryPath = this.applicationPath + "\\Repositary";

			// Read after InitializeComponent, so the size set by the designer code is already in
			// place.
			this.deviceBounds = this.Bounds;
			this.scaleWidth = this.deviceBounds.Width;

			// 스케일 최대 픽셀 이상 처리 불가...
			if (this.scaleWidth != 480) {
				this.scaleWidth = 480;
			}
		}

		/// <summary>
		/// Switches to the config tab first, which creates the config panel if it does not exist
		/// yet, and then opens its location search.
		/// </summary>
		public void GotoAddLocation() {
			ChangeTabPanel("configButton");
			GetConfigPanel().ShowFindLocation();
		}

		/// <summary>
		/// navigatorBg must already be loaded, which WeatherForm_Load does before this call. The
		/// bar's height follows the background image's height.
		/// </summary>
		private void CreateNavigation() {
			// 상단 네비게이션 BG
			this.navigatorPanel.Top = 0;
			this.navigatorPanel.Height = this.navigatorBg.Height;

			// 상단 네비게이션 버튼 & 라벨
			Image reloadButtonImage = ImageFactory.GetImage(this.scaleWidth, "navigator_btn_reload.png");
			Image currentLocationButtonImage =
				ImageFactory.GetImage(this.scaleWidth, "navigator_btn_current_location.png");
			this.weatherLabelImage = ImageFactory.GetImage(this.scaleWidth, "navigator_label_weather.png");
			this.cityweatherLabelImage =
				ImageFactory.GetImage(this.scaleWidth, "navigator_label_cityweather.png");
			this.warningLabelImage = ImageFactory.GetImage(this.scaleWidth, "navigator_label_warning.png");
			this.infoLabelImage = ImageFactory.GetImage(this.scaleWidth, "navigator_label_info.png");
			this.forecastLabelImage = ImageFactory.GetImage(this.scaleWidth, "navigator_label_forecast.png");
			this.weekLabelImage = ImageFactory.GetImage(this.scaleWidth, "navigator_label_week.png");
			this.configLabelImage = ImageFactory.GetImage(this.scaleWidth, "navigator_label_config.png");

			int width = reloadButtonImage.Width;
			int height = reloadButtonImage.Height;
			// The reload button is centered vertically, and its left margin equals its top margin.
			// For example, a 49-high bar with a 41-high image gives top 4 and left 4.
			int top = (this.navigatorPanel.Height - height) / 2;
			int left = top;
			this.reloadButton = new ImageButton();
			this.reloadButton.Parent = this.navigatorPanel;
			this.reloadButton.Bounds = new Rectangle(left, top, width, height);
			this.reloadButton.ForeColor = Color.FromArgb(232, 232, 232);
			this.reloadButton.BackgroundImage = reloadButtonImage;
			this.reloadButton.PressedImage = reloadButtonImage;
			this.reloadButton.Name = "reloadButton";
			this.reloadButton.Click += new EventHandler(reloadButton_Click);

			width = currentLocationButtonImage.Width;
			height = currentLocationButtonImage.Height;
			top = (this.navigatorPanel.Height - height) / 2;
			// Right-aligned, with the same gap on the right as above the button.
			left = this.navigatorPanel.Width - width - top;
			this.currentLocationButton = new ImageButton();
			this.currentLocationButton.Parent = this.navigatorPanel;
			this.currentLocationButton.Bounds = new Rectangle(left, top, width, height);
			this.currentLocationButton.ForeColor = Color.FromArgb(232, 232, 232);
			this.currentLocationButton.BackgroundImage = currentLocationButtonImage;
			this.currentLocationButton.PressedImage = currentLocationButtonImage;
			this.currentLocationButton.Name = "currentLocationButton";
			this.currentLocationButton.Click += new EventHandler(currentLocationButton_Click);
			// Created hidden. Every branch of ChangeTabPanel also calls Hide on it.
			this.currentLocationButton.Visible = false;

			width = this.weatherLabelImage.Width;
			height = this.weatherLabelImage.Height;
			top = 0;
			// The title label takes the image's size, is centered horizontally and sits flush with
			// the top of the bar.
			left = (this.navigatorPanel.Width - width) / 2;
			this.navigatorWeatherLabel = new ImageLabel();
			this.navigatorWeatherLabel.Parent = this.navigatorPanel;
			this.navigatorWeatherLabel.Bounds = new Rectangle(left, top, width, height);
			this.navigatorWeatherLabel.ForeColor = Color.White;
			this.navigatorWeatherLabel.BackgroundImage = this.weatherLabelImage;
			this.navigatorWeatherLabel.Name = "navigatorWeatherLabel";
		}

		/// <summary>
		/// Fallback favorite that WeatherForm_Load adds when the saved list is empty. Its X and Y
		/// are grid coordinates, which RemoveFavorite also uses in cache file names.
		/// </summary>
		private AreaCode CreateDefaultAreaCode() {
			return
				new AreaCode {
					X = 59,
					Y = 125,
					Code = "1159067000",
					Sido="서울특별시",
					Gugun = "동작구",
					Dong = "신대방1동",
					Address = "서울 동작구 신대방1동",
					StnId = "108",
					WeekForecastCode = "109/11B00000/11B10101"
				};
		}

		/// <summary>
		/// Must run after CreateNavigation, because the content height subtracts the navigator
		/// panel's height.
		/// </summary>
		private void CreateToolbarPanel() {
			int panelHeight = this.toolbarBg.Height;
			this.tabPanel.Top = this.deviceBounds.Height - panelHeight;
			this.tabPanel.Height = panelHeight;
			// The content area gets whatever height the two bars leave. For example, a 751-high
			// device with a 49-high navigator and a 76-high toolbar gives 626.
			this.contentPanel.Height =
				this.deviceBounds.Height - this.navigatorPanel.Height - this.tabPanel.Height;

			// 하단 tab 버튼
			Image warnButtonImage = ImageFactory.GetImage(this.scaleWidth, "toolbar_btn_warn.png");
			Image warnButtonImageOver = ImageFactory.GetImage(this.scaleWidth, "toolbar_btn_warn_over.png");
			Image weatherButtonImage = ImageFactory.GetImage(this.scaleWidth, "toolbar_btn_weather.png");
			Image weatherButtonImageOver =
				ImageFactory.GetImage(this.scaleWidth, "toolbar_btn_weather_over.png");
			Image forecastButtonImage = ImageFactory.GetImage(this.scaleWidth, "toolbar_btn_forecast.png");
			Image forecastButtonImageOver =
				ImageFactory.GetImage(this.scaleWidth, "toolbar_btn_forecast_over.png");
			Image configButtonImage = ImageFactory.GetImage(this.scaleWidth, "toolbar_btn_config.png");
			Image configButtonImageOver =
				ImageFactory.GetImage(this.scaleWidth, "toolbar_btn_config_over.png");

			int buttonWidth = warnButtonImage.Width;
			int buttonHeight = warnButtonImage.Height;
			int buttonStandardSpace = 10;
			// The device width minus a 10-pixel margin on each side is split into four equal
			// slots, and each button is centered in its slot. With a width of 480 a slot is 115,
			// so a 100-wide image puts the first button at 10 + 7 = 17.
			int standardWidth = (this.deviceBounds.Width - buttonStandardSpace * 2) / 4;
			// The +1 places the buttons one pixel below true vertical center.
			int buttonTop = (this.toolbarBg.Height - buttonHeight) / 2 + 1;

			this.warnButton = new ImageButton();
			this.warnButton.Parent = this.tabPanel;
			this.warnButton.Bounds =
				new Rectangle(buttonStandardSpace + (standardWidth - buttonWidth) / 2, buttonTop, buttonWidth,
				              buttonHeight);
			this.warnButton.ForeColor = Color.FromArgb(232, 232, 232);
			this.warnButton.BackgroundImage = warnButtonImage;
			this.warnButton.PressedImage = warnButtonImageOver;
			this.warnButton.Name = "warnButton";
			this.warnButton.Click += new EventHandler(tabButton_Click);

			this.weatherButton = new ImageButton();
			this.weatherButton.Parent = this.tabPanel;
			this.weatherButton.Bounds = new Rectangle(buttonStandardSpace + standardWidth + (standardWidth - buttonWidth) / 2,
				buttonTop, buttonWidth, buttonHeight);
			this.weatherButton.ForeColor = Color.FromArgb(232, 232, 232);
			this.weatherButton.BackgroundImage = weatherButtonImage;
			this.weatherButton.PressedImage = weatherButtonImageOver;
			// Starts CHECKED because WeatherForm_Load shows the weather panel first.
			this.weatherButton.ButtonStatus = ImageButtonStatus.CHECKED;
			this.weatherButton.Name = "weatherButton";
			this.weatherButton.Click += new EventHandler(tabButton_Click);

			this.forecastButton = new ImageButton();
			this.forecastButton.Parent = this.tabPanel;
			this.forecastButton.Bounds =
				new Rectangle(buttonStandardSpace + standardWidth * 2 + (standardWidth - buttonWidth) / 2,
				              buttonTop, buttonWidth, buttonHeight);
			this.forecastButton.ForeColor = Color.FromArgb(232, 232, 232);
			this.forecastButton.BackgroundImage = forecastButtonImage;
			this.forecastButton.PressedImage = forecastButtonImageOver;
			this.forecastButton.Name = "forecastButton";
			this.forecastButton.Click += new EventHandler(tabButton_Click);

			this.configButton = new ImageButton();
			this.configButton.Parent = this.tabPanel;
			this.configButton.Bounds =
				new Rectangle(buttonStandardSpace + standardWidth * 3 + (standardWidth - buttonWidth) / 2,
				              buttonTop, buttonWidth, buttonHeight);
			this.configButton.ForeColor = Color.White;
			this.configButton.BackgroundImage = configButtonImage;
			this.configButton.PressedImage = configButtonImageOver;
			this.configButton.Name = "configButton";
			this.configButton.Click += new EventHandler(tabButton_Click);
		}

		/// <summary>
		/// Returns a new bitmap filled with one solid color, and the caller owns it. The Graphics
		/// used to fill it is disposed before the bitmap is returned.
		/// </summary>
		public Bitmap MakeBitmap(Color color, int width, int height) {
			Bitmap image = new Bitmap(width, height);
			Graphics graph = Graphics.FromImage(image);
			using (SolidBrush brush = new SolidBrush(color))
				graph.FillRectangle(brush, 0, 0, image.Width, image.Height);
			graph.Dispose();
			return image;
		}

		/// <summary>
		/// Sets the label's background image and redraws it at once through a new Graphics, rather
		/// than waiting for a paint message. A name that matches no case leaves the label as it
		/// was.
		/// </summary>
		public void ChangeNavigationLabel(NavigationLabelName name) {
			switch (name) {
				case NavigationLabelName.WARNING:
					this.navigatorWeatherLabel.BackgroundImage = this.warningLabelImage;
					using (Graphics g = this.navigatorWeatherLabel.CreateGraphics())
						this.navigatorWeatherLabel.Draw(g);
					break;
				case NavigationLabelName.WEATHER:
					this.navigatorWeatherLabel.BackgroundImage = this.weatherLabelImage;
					using (Graphics g = this.navigatorWeatherLabel.CreateGraphics())
						this.navigatorWeatherLabel.Draw(g);
					break;
				case NavigationLabelName.DONGNAE_FORECAST:
					this.navigatorWeatherLabel.BackgroundImage = this.forecastLabelImage;
					using (Graphics g = this.navigatorWeatherLabel.CreateGraphics())
						this.navigatorWeatherLabel.Draw(g);
					break;
				case NavigationLabelName.WEEK_FORECAST:
					this.navigatorWeatherLabel.BackgroundImage = this.weekLabelImage;
					using (Graphics g = this.navigatorWeatherLabel.CreateGraphics())
						this.navigatorWeatherLabel.Draw(g);
					break;
				case NavigationLabelName.CONFIG:
					this.navigatorWeatherLabel.BackgroundImage = this.configLabelImage;
					using (Graphics g = this.navigatorWeatherLabel.CreateGraphics())
						this.navigatorWeatherLabel.Draw(g);
					break;
				case NavigationLabelName.INFO:
					this.navigatorWeatherLabel.BackgroundImage = this.infoLabelImage;
					using (Graphics g = this.navigatorWeatherLabel.CreateGraphics())
						this.navigatorWeatherLabel.Draw(g);
					break;
				case NavigationLabelName.CITYWEATHER:
					this.navigatorWeatherLabel.BackgroundImage = this.cityweatherLabelImage;
					using (Graphics g = this.navigatorWeatherLabel.CreateGraphics())
						this.navigatorWeatherLabel.Draw(g);
					break;
			}
		}

		/// <summary>
		/// Loads the list on the first call only. A list object left behind by a failed
		/// LoadDongInfo is returned as is.
		/// </summary>
		public DfsPointList GetDongnaeList() {
			if (dongnaeList == null) {
				LoadDongInfo();
			}
			return dongnaeList;
		}

		/// <summary>
		/// Reads dong_list.txt from the install directory into a new list. The cursor is restored
		/// even if Load throws, and the exception then reaches the caller.
		/// </summary>
		public void LoadDongInfo() {
			try {
				// 대기 커서
				Cursor.Current = Cursors.WaitCursor;
				// 동네 리스트 로딩
				this.dongnaeList = new DfsPointList();
				// The new list is already stored in the field, so if Load throws, the field is not
				// null and GetDongnaeList will not retry.
				this.dongnaeList.Load(this.applicationPath + @"\dong_list.txt");
			} finally {
				// 기본 커서
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Follows the same pattern as LoadDongInfo, reading stn_list.txt as ASCII into a new
		/// StationList.
		/// </summary>
		public void LoadStations() {
			try {
				// 대기 커서
				Cursor.Current = Cursors.WaitCursor;
				// 지점정보 로딩
				this.stations = new StationList();
				this.stations.Load(this.applicationPath + @"\stn_list.txt", Encoding.ASCII);
			} finally {
				// 기본 커서
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// The order matters here. Config and images must exist before the bars are built, and the
		/// bars must be sized before any content panel is created, because panels take
		/// contentPanel's size when they are made.
		/// </summary>
		private void WeatherForm_Load(object sender, EventArgs e) {
			this.config = new SystemConfig();
			this.config.Load(this.applicationPath + @"\SystemConfig.xml");

			// Keeps at least one favorite, and saves the config straight away so the default is
			// stored.
			if (config.FavoriteList.Count == 0) {
				config.FavoriteList.Add(CreateDefaultAreaCode());
				config.SaveConfig();
			}

			this.toolbarBg = ImageFactory.GetImage(this.scaleWidth, "toolbar_bg.png");
			this.navigatorBg = ImageFactory.GetImage(this.scaleWidth, "navigator_bg.png");

			CreateNavigation();
			CreateToolbarPanel();

			// WeatherSync fetches data and WeatherCache loads what was fetched, both under the
			// same repository path.
			this.weatherSync = new WeatherSync(false, config, repositaryPath);
			this.weatherCache = new WeatherCache(false, config, repositaryPath);

			// Only the weather panel is created at load. GetWeatherPanel creates it hidden, so
			// Show is needed here.
			GetWeatherPanel().Show();
		}

		/// <summary>
		/// Fetches first and then loads. If the fetch throws, the load is skipped, and any failure
		/// is reported in a message box rather than thrown. The cursor is reset in every case.
		/// </summary>
		public void FetchAndLoadForWeekForecast() {
			try {
				// 대기 커서
				Cursor.Current = Cursors.WaitCursor;
				// 주간예보를 찾아온다.
				weatherSync.FetchWeekForecast();
				// 주간예보를 로딩한다.
				weatherCache.LoadWeekForecast();
			}
			catch (Exception) {
				MessageBox.Show("주간예보를 정상적으로 읽지 못하였습니다.", "기상청 날씨정보", MessageBoxButtons.OK,
				                MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
			}
			finally {
				// 기본 커서
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Same fetch-then-load and error-reporting pattern as the weekly forecast, here for city
		/// weather.
		/// </summary>
		public void FetchAndLoadForCityWeather() {
			try {
				// 대기 커서
				Cursor.Current = Cursors.WaitCursor;
				// 도시별날씨를 찾아온다.
				weatherSync.FetchCityWeather();
				// 도시별날씨를 로딩한다.
				weatherCache.LoadCityWeather();
			}
			catch (Exception) {
				MessageBox.Show("지역별 날씨를 정상적으로 읽지 못하였습니다.", "기상청 날씨정보", MessageBoxButtons.OK,
				                MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
			}
			finally {
				// 기본 커서
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Passing false skips both changes to the cursor, leaving it as the caller set it. A
		/// failure still shows a message box, which here includes the exception's message.
		/// </summary>
		public void FetchAndLoadForDigitalWeatherForecast(bool cursor) {
			try {
				if (cursor) {
					// 대기 커서
					Cursor.Current = Cursors.WaitCursor;
				}
				// 동네예보를 찾아온다.
				weatherSync.FetchMyDfsWeather();
				// 동네예보를 로딩한다.
				weatherCache.LoadMyDfsWeather();
			}
			catch (Exception e) {
				MessageBox.Show("동네예보를 정상적으로 읽지 못하였습니다.(" + e.Message + ")", "기상청 날씨정보", MessageBoxButtons.OK,
				                MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
			}
			finally {
				if (cursor) {
					// 기본 커서
					Cursor.Current = Cursors.Default;
				}
			}
		}

		/// <summary>
		/// Fetches and loads the forecast for one grid point (x, y). On failure the message box
		/// names those coordinates.
		/// </summary>
		public void FetchAndLoadMyDfsWeather(int x, int y) {
			try {
				// 대기 커서
				Cursor.Current = Cursors.WaitCursor;
				// 동네예보를 찾아온다.
				weatherSync.FetchDfsWeather(x, y);
				// 동네예보를 로딩한다.
				weatherCache.LoadDfsWeather(x, y);
			}
			catch (Exception) {
				MessageBox.Show(
					"(" + x + ", " + y + ") 좌표의 동네예보를 정상적으로 읽지 못하였습니다.", "기상청 날씨정보", MessageBoxButtons.OK,
					MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
			}
			finally {
				// 기본 커서
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Same pattern, for warnings. The warning panel is not redrawn here.
		/// </summary>
		public void FetchAndLoadForWarning() {
			try {
				// 대기 커서
				Cursor.Current = Cursors.WaitCursor;
				// 특보를 찾아온다.
				weatherSync.FetchWarn();
				// 특보를 로딩한다.
				weatherCache.LoadWarning();
			}
			catch (Exception) {
				MessageBox.Show("특보를 정상적으로 읽지 못하였습니다.", "기상청 날씨정보", MessageBoxButtons.OK,
				                MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
			}
			finally {
				// 기본 커서
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Same optional-cursor behaviour as FetchAndLoadForDigitalWeatherForecast, applied to the
		/// warning notice fetch and load.
		/// </summary>
		public void FetchAndLoadForWarningNotify(bool cursor) {
			try {
				if (cursor) {
					// 대기 커서
					Cursor.Current = Cursors.WaitCursor;
				}
				// 특보알림을 찾아온다.
				weatherSync.FetchWarnNotify();
				// 특보알림을 로딩한다.
				weatherCache.LoadWarningNotify();
			}
			catch (Exception) {
				MessageBox.Show("특보알림을 정상적으로 읽지 못하였습니다.", "기상청 날씨정보", MessageBoxButtons.OK,
				                MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
			}
			finally {
				if (cursor) {
					// 기본 커서
					Cursor.Current = Cursors.Default;
				}
			}
		}

		/// <summary>
		/// All four tab buttons share this handler, and the sender's Name chooses the tab.
		/// </summary>
		private void tabButton_Click(object sender, EventArgs e) {
			Control control = (Control) sender;
			ChangeTabPanel(control.Name);
		}

		/// <summary>
		/// For a known name, it sets the navigator title and marks only the chosen button CHECKED.
		/// It shows that tab's panel and hides the others. Hiding a panel goes through its getter,
		/// so after any tab switch all four panels exist. An unknown name does nothing.
		/// </summary>
		public void ChangeTabPanel(string tabName) {
			switch (tabName) {
				case "warnButton":
					ChangeNavigationLabel(NavigationLabelName.WARNING);
					this.currentLocationButton.Hide();
					this.navigatorPanel.Invalidate();
					this.warnButton.ButtonStatus = ImageButtonStatus.CHECKED;
					this.warnButton.Invalidate();
					this.weatherButton.ButtonStatus = ImageButtonStatus.NORMAL;
					this.weatherButton.Invalidate();
					this.forecastButton.ButtonStatus = ImageButtonStatus.NORMAL;
					this.forecastButton.Invalidate();
					this.configButton.ButtonStatus = ImageButtonStatus.NORMAL;
					this.configButton.Invalidate();
					GetWeatherPanel().Hide();
					// The null test runs before GetWarningPanel creates the panel, so InitStatus
					// is called only when an existing panel is shown again.
					if (this.warningPanel == null) {
						GetWarningPanel().Show();
					}
					else {
						GetWarningPanel().Show();
						GetWarningPanel().InitStatus();
					}
					GetForecastPanel().Hide();
					GetConfigPanel().Hide();
					break;
				case "weatherButton":
					ChangeNavigationLabel(NavigationLabelName.WEATHER);
					this.currentLocationButton.Hide();
					this.warnButton.ButtonStatus = ImageButtonStatus.NORMAL;
					this.warnButton.Invalidate();
					this.weatherButton.ButtonStatus = ImageButtonStatus.CHECKED;
					this.weatherButton.Invalidate();
					this.forecastButton.ButtonStatus = ImageButtonStatus.NORMAL;
					this.forecastButton.Invalidate();
					this.configButton.ButtonStatus = ImageButtonStatus.NORMAL;
					this.configButton.Invalidate();
					// Same rule as the warning tab: InitStatus runs only when the panel already
					// existed.
					if (this.weatherPanel == null) {
						GetWeatherPanel().Show();
					}
					else {
						GetWeatherPanel().Show();
						GetWeatherPanel().InitStatus();
					}
					GetWarningPanel().Hide();
					GetForecastPanel().Hide();
					GetConfigPanel().Hide();
					break;
				case "forecastButton":
					ChangeNavigationLabel(NavigationLabelName.DONGNAE_FORECAST);
					this.currentLocationButton.Hide();
					this.navigatorPanel.Invalidate();
					this.warnButton.ButtonStatus = ImageButtonStatus.NORMAL;
					this.warnButton.Invalidate();
					this.weatherButton.ButtonStatus = ImageButtonStatus.NORMAL;
					this.weatherButton.Invalidate();
					this.forecastButton.ButtonStatus = ImageButtonStatus.CHECKED;
					this.forecastButton.Invalidate();
					this.configButton.ButtonStatus = ImageButtonStatus.NORMAL;
					this.configButton.Invalidate();
					GetWeatherPanel().Hide();
					GetWarningPanel().Hide();
					// InitStatus runs only when the forecast panel already existed.
					if (this.forecastPanel == null) {
						GetForecastPanel().Show();
					}
					else {
						GetForecastPanel().Show();
						GetForecastPanel().InitStatus();
					}
					GetConfigPanel().Hide();
					break;
				case "configButton":
					ChangeNavigationLabel(NavigationLabelName.CONFIG);
					this.currentLocationButton.Hide();
					this.navigatorPanel.Invalidate();
					this.warnButton.ButtonStatus = ImageButtonStatus.NORMAL;
					this.warnButton.Invalidate();
					this.weatherButton.ButtonStatus = ImageButtonStatus.NORMAL;
					this.weatherButton.Invalidate();
					this.forecastButton.ButtonStatus = ImageButtonStatus.NORMAL;
					this.forecastButton.Invalidate();
					this.configButton.ButtonStatus = ImageButtonStatus.CHECKED;
					this.configButton.Invalidate();
					GetWeatherPanel().Hide();
					GetWarningPanel().Hide();
					GetForecastPanel().Hide();
					// The config panel is shown without calling InitStatus, whether it is new or
					// not.
					GetConfigPanel().Show();
					break;
			}
		}

		/// <summary>
		/// Builds the panel at contentPanel's current size, parents it to contentPanel and hides
		/// it. Later calls return the same instance.
		/// </summary>
		private WeatherPanel GetWeatherPanel() {
			if (this.weatherPanel == null) {
				this.weatherPanel = new WeatherPanel(this,
				                                     new Rectangle(0, 0, this.contentPanel.Bounds.Width,
				                                                   this.contentPanel.Bounds.Height));
				this.weatherPanel.Parent = this.contentPanel;
				this.weatherPanel.BackColor = Color.FromArgb(40, 59, 121);
				this.weatherPanel.Visible = false;
				return this.weatherPanel;
			}
			return this.weatherPanel;
		}

		/// <summary>
		/// Unlike the weather panel, this panel is not set hidden here. ChangeTabPanel hides or
		/// shows it right after getting it.
		/// </summary>
		private WarningPanel GetWarningPanel() {
			if (this.warningPanel == null) {
				this.warningPanel = new WarningPanel(this,
				                                     new Rectangle(0, 0, this.contentPanel.Bounds.Width,
				                                                   this.contentPanel.Bounds.Height));
				this.warningPanel.BackColor = Color.FromArgb(40, 59, 121);
				this.warningPanel.Parent = this.contentPanel;
				return this.warningPanel;
			}
			return this.warningPanel;
		}

		private ForecastPanel GetForecastPanel() {
			if (this.forecastPanel == null) {
				this.forecastPanel = new ForecastPanel(this,
				                                       new Rectangle(0, 0, this.contentPanel.Bounds.Width,
				                                                     this.contentPanel.Bounds.Height));
				this.forecastPanel.BackColor = Color.FromArgb(40, 59, 121);
				this.forecastPanel.Parent = this.contentPanel;
				return this.forecastPanel;
			}
			return this.forecastPanel;
		}

		private ConfigPanel GetConfigPanel() {
			if (this.configPanel == null) {
				this.configPanel = new ConfigPanel(this,
				                                   new Rectangle(0, 0, this.contentPanel.Bounds.Width,
				                                                 this.contentPanel.Bounds.Height));
				this.configPanel.BackColor = Color.FromArgb(40, 59, 121);
				this.configPanel.Parent = this.contentPanel;
				return this.configPanel;
			}
			return this.configPanel;
		}

		/// <summary>
		/// The reload button simply runs ReloadAll.
		/// </summary>
		private void reloadButton_Click(object sender, EventArgs e) {
			ReloadAll();
		}

		/// <summary>
		/// Fetches and loads all data, then refreshes the warning, forecast and weather panels,
		/// creating any that do not exist yet. There is no catch, so a failure reaches the caller
		/// after the cursor is reset.
		/// </summary>
		public void ReloadAll() {
			try {
				// 대기 커서
				Cursor.Current = Cursors.WaitCursor;

				// 전체 업데이트
				weatherSync.FetchAll();
				// 전체 로드
				weatherCache.LoadAll();

				// 특보 갱신
				GetWarningPanel().Invalidate();

				// 동네별예보 정보만 갱신.
				GetForecastPanel().UpdateUI(true);

				// 날씨정보 갱신
				GetWeatherPanel().LocationUpdated(true);
				this.Invalidate();
			}
			finally {
				// 기본 커서 제자리로
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Blocks the UI thread until the location worker ends. It prefers a GPS fix and uses the
		/// base-station position only when there is no fix. The result is shown in a message box,
		/// and on success the weather tab shows the current location.
		/// </summary>
		protected void currentLocationButton_Click(object sender, EventArgs e) {
			try {
				// 대기 커서
				Cursor.Current = Cursors.WaitCursor;

				// GPS 찾기 시도 제한시간(초) 
				long gpsFindTimeOut = 12;

				// 현위치 찾기 제한 시간 조정.
				if (myLocation == null) {
					// Created once and reused on later clicks, so the 12-second limit only takes
					// effect when the object is first created.
					myLocation = new CurrentLocation(this, gpsFindTimeOut);
				}

				// Find starts the worker thread, and the Join below waits for it to end.
				myLocation.Find();

				// 일정 시간(특정 정책에 의해 찾을 때 까지)을 기다린다.
				myLocation.Worker.Join(); // 일정시간 대기

				// 내위치를 찾은 경우.
				if (myLocation.Found || myLocation.BaseStationFound) {
					// 격자변환 & 지역 찾기
					Grid grid;
					// The GPS position wins whenever Found is true, even if a base station was
					// also found.
					if (myLocation.Found) {
						grid = gridConverter.ConvertToGrid((float) myLocation.Position.Longitude,
						                                   (float) myLocation.Position.Latitude);
					}
					else {
						grid = gridConverter.ConvertToGrid((float) myLocation.BaseStationLon,
						                                   (float) myLocation.BaseStationLat);
					}
					// ConvertToGrid is given longitude first, then latitude. The grid's Lat and
					// Lon are then matched to the nearest dong point. The field is set to null
					// when no point is chosen, for example when the list is empty.
					weatherCache.CurrentDfsPoint = FindAreaByLatLon(grid.Lat, grid.Lon);

					// The GPS and CID messages differ only in which position they report.
					if (weatherCache.CurrentDfsPoint != null) {
						if (myLocation.Found) {
							MessageBox.Show(
								"(GPS)위치를 찾았습니다. (Lat:" + myLocation.Position.Latitude + ", Lon:" +
								myLocation.Position.Longitude + ", x:" + weatherCache.CurrentDfsPoint.X + ", y:" +
								weatherCache.CurrentDfsPoint.Y + ")", "기상청 날씨정보", MessageBoxButtons.OK,
								MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
						}
						else {
							MessageBox.Show(
								"(CID)위치를 찾았습니다. (Lat:" + myLocation.BaseStationLat + ", Lon:" +
								myLocation.BaseStationLon + ", x:" + weatherCache.CurrentDfsPoint.X + ", y:" +
								weatherCache.CurrentDfsPoint.Y + ")", "기상청 날씨정보", MessageBoxButtons.OK,
								MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
						}
						// 날씨탭 업데이트
						GetWeatherPanel().ShowCurrentLocationWeather();
					}
					else {
						if (myLocation.Found) {
							MessageBox.Show(
								"(GPS)현위치 검색이 실패하였습니다.(Lat:" + myLocation.Position.Latitude + ", Lon:" +
								myLocation.Position.Longitude + ")", "기상청 날씨정보", MessageBoxButtons.OK,
								MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
						}
						else {
							MessageBox.Show(
								"(CID)현위치 검색이 실패하였습니다.(Lat:" + myLocation.BaseStationLat + ", Lon:" +
								myLocation.BaseStationLon + ")", "기상청 날씨정보", MessageBoxButtons.OK,
								MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
						}
					}
				}
				else {
					// Shown when neither GPS nor a base station produced a position before the
					// worker ended.
					MessageBox.Show("현위치 검색이 실패하였습니다. (제한시간 : " + gpsFindTimeOut + " 초)", "기상청 날씨정보",
					                MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
				}
			}
			finally {
				// 기본 커서 제자리로
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// X,Y 좌표에 해당하는 지역을 찾는다.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		private DfsPoint FindAreaByGrid(int x, int y) {
			// Returns the first point with matching X and Y and a non-empty Dong. If no point
			// matches, it returns null.
			DfsPoint point = new DfsPoint();
			foreach (DfsPoint dfs in GetDongnaeList().Points) {
				if (dfs.X == x && dfs.Y == y && !dfs.Dong.Equals("")) {
					point = dfs;
					return point;
				}
			}
			return null;
		}

		/// <summary>
		/// lat, lon 에 해당하는 지역을 찾는다.
		/// </summary>
		/// <param name="lat"></param>
		/// <param name="lon"></param>
		/// <returns></returns>
		private DfsPoint FindAreaByLatLon(double lat, double lon) {
			// A linear scan that keeps the smallest distance, and on a tie keeps the earlier
			// point. The start value of 999999999 is far above the largest possible distance on a
			// 6371 sphere, about 20015, so any real distance replaces it. A NaN distance never
			// compares smaller, so that point is skipped.
			DfsPoint point = null;
			double nearest = 999999999;
			double distance;
			foreach (DfsPoint dfs in GetDongnaeList().Points) {
				distance = calcDistance(lat, lon, dfs.Lat, dfs.Lon);
				if (distance < nearest) {
					point = dfs;
					nearest = distance;
				}
			}
			return point;
		}

		/// <summary>
		/// Spherical law of cosines on a sphere of radius 6371, from positions in degrees, which
		/// are turned into radians first. The result is only used to rank candidates in
		/// FindAreaByLatLon, so only the ordering matters. If rounding pushes the Acos argument
		/// past 1, the result is NaN.
		/// </summary>
		private double calcDistance(double lat1, double lon1, double lat2, double lon2) {
			double r = 6371;
			double rad = Math.PI / 180;
			double differLat = Math.Acos(Math.Sin(lat1 * rad) * Math.Sin(lat2 * rad) +
			                               Math.Cos(lat1 * rad) * Math.Cos(lat2 * rad) * Math.Cos((lon2 - lon1) * rad))*r;
			return differLat;
		}

		/// <summary>
		/// Falls back to the DB00 background when the image for this code cannot be loaded. The
		/// fallback call has no guard, so if it also fails, the exception reaches the caller.
		/// </summary>
		public Image GetWeatherBg(string weatherCode) {
			try {
				return ImageFactory.GetImage(this.scaleWidth, "weather_bg_" + weatherCode + ".png");
			} catch (Exception e) {
				Console.Error.WriteLine(e.StackTrace);
				return ImageFactory.GetImage(this.scaleWidth, "weather_bg_DB00.png");
			}
		}

		/// <summary>
		/// Same fallback rule as GetWeatherBg, but it logs only the exception message.
		/// </summary>
		public Image GetWeatherIcon(string weatherCode) {
			try {
				return ImageFactory.GetImage(this.scaleWidth, "weather_icon_" + weatherCode + ".png");
			} catch (Exception e) {
				Console.Error.WriteLine(e.Message);
				return ImageFactory.GetImage(this.scaleWidth, "weather_icon_DB00.png");
			}
		}

		/// <summary>
		/// Clears to white, then stretches the toolbar image across the clip rectangle's width from
		/// x 0 at its own height.
		/// </summary>
		private void tabPanel_Paint(object sender, PaintEventArgs e) {
			e.Graphics.Clear(Color.White);
			Rectangle src = new Rectangle(0, 0, toolbarBg.Width, toolbarBg.Height);
			Rectangle dest = new Rectangle(0, 0, e.ClipRectangle.Width, toolbarBg.Height);
			e.Graphics.DrawImage(this.toolbarBg, dest, src, GraphicsUnit.Pixel);
		}

		/// <summary>
		/// Same stretch drawing as the toolbar, using the navigator background.
		/// </summary>
		private void navigatorPanel_Paint(object sender, PaintEventArgs e) {
			e.Graphics.Clear(Color.White);
			Rectangle src = new Rectangle(0, 0, navigatorBg.Width, navigatorBg.Height);
			Rectangle dest = new Rectangle(0, 0, e.ClipRectangle.Width, navigatorBg.Height);
			e.Graphics.DrawImage(this.navigatorBg, dest, src, GraphicsUnit.Pixel);
		}

		/// <summary>
		/// Deletes the lock file that activation creates. Any error is swallowed so that closing
		/// goes ahead.
		/// </summary>
		private void WeatherForm_Closing(object sender, CancelEventArgs e) {
			try {
				File.Delete(this.applicationPath + @"\TelsaVo.lock");
			}
			catch (Exception) {}
		}

		/// <summary>
		/// Drops the cached forecast for the favorite's code and removes the favorite. It then
		/// deletes the grid point's dfs, odam and vsdfs files, but only if no remaining favorite
		/// has the same X and Y. For example, with two favorites at (59,125), the files stay until
		/// both are removed. An index out of range throws before anything changes, and otherwise
		/// the config is saved.
		/// </summary>
		public void RemoveFavorite(int favoriteIndex) {
			AreaCode favoriteAreaCode = Config.FavoriteList[favoriteIndex];
			weatherCache.DigitalForecastCache.Remove(favoriteAreaCode.Code);
			Config.FavoriteList.RemoveAt(favoriteIndex);
			bool removeXml = true;
			foreach (AreaCode areaCode in Config.FavoriteList) {
				if (areaCode.X == favoriteAreaCode.X && areaCode.Y == favoriteAreaCode.Y) {
					removeXml = false;
					break;
				}
			}

			if (removeXml) {
				try {
					File.Delete(repositaryPath + @"\Cache\Forecast\dfs\dfs_" + favoriteAreaCode.X + "_" +
					            favoriteAreaCode.Y + ".xml");
					File.Delete(repositaryPath + @"\Cache\Forecast\dfs\odam_" + favoriteAreaCode.X + "_" +
					            favoriteAreaCode.Y + ".xml");
					File.Delete(repositaryPath + @"\Cache\Forecast\dfs\vsdfs_" + favoriteAreaCode.X + "_" +
					            favoriteAreaCode.Y + ".xml");
				}
				catch (Exception e) {
					// If one delete throws, the deletes after it are skipped and the error is only
					// printed.
					Console.WriteLine(e.StackTrace);
				}
			}
			Config.SaveConfig();
		}

		/// <summary>
		/// Passes a location change on to the weather and forecast panels, creating them if needed.
		/// </summary>
		public void LocationUpdated() {
			GetWeatherPanel().LocationUpdated();
			GetForecastPanel().LocationUpdated();
		}

		/// <summary>
		/// The first time the form is activated, it sends a message to the splash window, hides
		/// that window and clears the handle, so this part runs only once.
		/// </summary>
		private void WeatherForm_Activated(object sender, System.EventArgs e) {
			if (splashScreenHandle != IntPtr.Zero) {
				Microsoft.WindowsCE.Forms.Message message = Microsoft.WindowsCE.Forms.Message.Create(
					splashScreenHandle, 2, IntPtr.Zero, IntPtr.Zero);
				Microsoft.WindowsCE.Forms.MessageWindow.SendMessage(ref message);
				Win32APIs.ShowWindow(splashScreenHandle, (int) ShowWindowFlags.SW_HIDE);
				splashScreenHandle = IntPtr.Zero;
			}

			// basic 최초 실행여부 체크 파일 생성
			using (File.Create(this.applicationPath + @"\TelsaVo.lock")) {}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			// Disposes the designer component container when it exists, before the base form
			// cleans up.
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.tabPanel = new Panel();
			this.navigatorPanel = new Panel();
			this.contentPanel = new Panel();
			this.SuspendLayout();
			// 
			// tabPanel
			// 
			this.tabPanel.Dock = DockStyle.Bottom;
			this.tabPanel.Location = new System.Drawing.Point(0, 675);
			this.tabPanel.Name = "tabPanel";
			this.tabPanel.Size = new System.Drawing.Size(480, 76);
			this.tabPanel.Paint += new PaintEventHandler(this.tabPanel_Paint);
			// 
			// navigatorPanel
			// 
			this.navigatorPanel.Dock = DockStyle.Top;
			this.navigatorPanel.Location = new System.Drawing.Point(0, 0);
			this.navigatorPanel.Name = "navigatorPanel";
			this.navigatorPanel.Size = new System.Drawing.Size(480, 49);
			this.navigatorPanel.Paint += new PaintEventHandler(this.navigatorPanel_Paint);
			// 
			// contentPanel
			// 
			this.contentPanel.Dock = DockStyle.Fill;
			this.contentPanel.Location = new System.Drawing.Point(0, 49);
			this.contentPanel.Name = "contentPanel";
			this.contentPanel.Size = new System.Drawing.Size(480, 626);
			// 
			// WeatherForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(182F, 182F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(480, 751);
			this.Controls.Add(this.contentPanel);
			this.Controls.Add(this.navigatorPanel);
			this.Controls.Add(this.tabPanel);
			this.Location = new System.Drawing.Point(0, 49);
			this.Name = "WeatherForm";
			this.Text = "기상청 날씨정보";
			this.Load += new EventHandler(this.WeatherForm_Load);
			this.Activated += new System.EventHandler(this.WeatherForm_Activated);
			this.Closing += new CancelEventHandler(this.WeatherForm_Closing);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
