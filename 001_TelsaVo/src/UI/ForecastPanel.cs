/*
 * Shows the forecast for one favourite location in a custom-drawn WinForms panel. It has two
 * views: a short-range table paged three time slots at a time over up to three days, and a week
 * table. The constructor reads the first favourite's data from the owner form's WeatherCache,
 * fetching it when the cache lacks it. It then lays out fixed horizontal bands scaled from RowUnit
 * and creates the tab, sub-tab, day and arrow buttons. The button handlers change the shared state
 * (selectedArea, type, dayName, currentForecastPage), set dataChanged and call Redraw, which
 * paints through Draw into an off-screen bitmap and copies it to the screen. The owner form pushes
 * favourite-list and data changes in through LocationUpdated, UpdateData, UpdateUI and InitStatus.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DalsaLia.Utils;
using Images = TelsaVo.UI;

namespace TelsaVo.UI
{
    /// <summary>
    /// Panel that owns its child buttons and paints all forecast text, grid lines and icons itself
    /// in Draw, rather than using child controls for the tables.
    /// </summary>
    class ForecastPanel : Panel
    {
        /// <summary>
        /// Owner form supplying ScaleWidth, Config.FavoriteList, WeatherCache, the fetch methods,
        /// weather icons, bitmaps and the navigation label; every data lookup in this class goes
        /// through it.
        /// </summary>
        private WeatherForm mainForm;

        /// <summary>
        /// Normal and pressed backgrounds shared by the two sub-tab buttons at the bottom of the
        /// panel.
        /// </summary>
        private Image subButtonOverBg;
        private Image subButtonBg;

        /// <summary>
        /// Arrow images; CreateArrowButton sizes both arrow buttons from leftArrow's width and
        /// height.
        /// </summary>
        private Image leftArrow;
        private Image leftArrowOver;
        private Image rightArrow;
        private Image rightArrowOver;

        /// <summary>
        /// Horizontal bands filled in by CalculateBounds from RowUnit; the buttons are placed in
        /// them and every drawing method measures against them.
        /// </summary>
        private Rectangle tabMenuBounds;
        private Rectangle addressBounds;
        private Rectangle dayButtonBounds;
        private Rectangle tmxBounds;
        private Rectangle dfsBounds;
        private Rectangle subButtonBounds;

        private Image dfsbuffer;
        private Graphics dfsDC;

        private ImageButton dongnaeButton;
        private ImageButton weekButton;

        /// <summary>
        /// Three area tabs. Tab i stands for FavoriteList[i], and its Name ends in the digit i + 1,
        /// which tabMenuButton_Click parses back into the index.
        /// </summary>
        private TabImageButton[] tabButtons;
        /// <summary>
        /// Three day buttons whose array index is the same number as (int)dayName, so
        /// dayButtons[(int)dayName] is the checked one.
        /// </summary>
        private BorderImageButton[] dayButtons;

        private ImageButton leftArrowButton;
        private ImageButton rightArrowButton;

        /// <summary>
        /// Chooses which table Draw paints, and whether the day and arrow buttons are shown.
        /// </summary>
        private ForecastType type;
        /// <summary>
        /// Day shown in the short-range table. Its int value is passed to GetDayData and
        /// GetDailyFirstData and indexes dayButtons. startDayName and endDayName bound the day
        /// buttons that may be visible.
        /// </summary>
        private DayName dayName;
        private DayName startDayName;
        private DayName endDayName = DayName.THEDAYAFTERTOMORROW;
        /// <summary>
        /// Zero-based page within the current day's entries, three entries per page: page p shows
        /// entries 3p to 3p + 2. Most changes of day or area reset it to 0. The left arrow crossing
        /// back into the previous day sets it to that day's last page.
        /// </summary>
        private int currentForecastPage;

        /// <summary>
        /// Favourite currently shown. LocationUpdated sets it to null when the favourite list is
        /// empty, and Draw then paints only the default lines.
        /// </summary>
        private AreaCode selectedArea;
        private DongnaeInfo selectedInfo;
        private DalsaLia.Weather.Forecast.WeekForecast selectedWeek;

        /// <summary>
        /// Serif fonts at 10, 8 and 7 points; the tables use the 8-point font and the week notice
        /// uses the 7-point one.
        /// </summary>
        private Font defaultFont = new Font(FontFamily.GenericSerif, 10, FontStyle.Regular);
        private Font defaultSmallFont = new Font(FontFamily.GenericSerif, 8, FontStyle.Regular);
        private Font defaultTinyFont = new Font(FontFamily.GenericSerif, 7, FontStyle.Regular);

        private Pen blackPen = new Pen(Color.Black);
        private Pen colorPen = new Pen(System.Drawing.Color.FromArgb(53, 80, 169), 2);
        private Pen lightBluePen = new Pen(System.Drawing.Color.FromArgb(123, 140, 196));

        private SolidBrush nearWhiteBrush = new SolidBrush(System.Drawing.Color.FromArgb(249, 249, 249));
        private SolidBrush whiteBrush = new SolidBrush(Color.White);
        private SolidBrush blueBrush = new SolidBrush(System.Drawing.Color.FromArgb(86, 106, 174));
        private SolidBrush darkBlueBrush = new SolidBrush(System.Drawing.Color.FromArgb(37, 51, 97));
        private SolidBrush mediumBlueBrush = new SolidBrush(System.Drawing.Color.FromArgb(56, 76, 141));

        /// <summary>
        /// Redraw repaints the off-screen buffer through Draw only while this is true. Every state
        /// change sets it before redrawing. It starts true so that the first paint fills the
        /// buffer.
        /// </summary>
        private bool dataChanged = true;
        /// <summary>
        /// Off-screen bitmap and its Graphics, created on the first Redraw and released in Dispose.
        /// </summary>
        private Image backgroundBuffer;
        private Graphics backgroundDC;

        /// <summary>
        /// Basic row height, five forty-eighths of the form's ScaleWidth truncated to int. For
        /// example, ScaleWidth 480 gives 480 / 48 * 5 = 50, and ScaleWidth 240 gives 25. Every band
        /// height, margin and row height is a multiple of it.
        /// </summary>
        private int RowUnit {
            get {
                return (int)((double)mainForm.ScaleWidth / 48d * 5d);
            }
        }



        /// <summary>
        /// Needs the owner's FavoriteList to hold at least one entry, because the first one is read
        /// without a check. Bounds is given in the owner's coordinates.
        /// </summary>
        public ForecastPanel(WeatherForm owner, Rectangle bounds)
        {
            mainForm = owner;

            // Bounds must be set before CalculateBounds runs, because the sub-button band and the
            // dfs band are measured from Bounds.Height.
            Bounds = bounds;
            
            // Each image is looked up by file name together with the form's ScaleWidth.
            subButtonOverBg = ImageFactory.GetImage(mainForm.ScaleWidth, "wp_subbtn_over.png");
            subButtonBg = ImageFactory.GetImage(mainForm.ScaleWidth, "wp_subbtn.png");
            leftArrow = ImageFactory.GetImage(mainForm.ScaleWidth, "btn_arrow_left.png");
            leftArrowOver = ImageFactory.GetImage(mainForm.ScaleWidth, "btn_arrow_left_over.png");
            rightArrow = ImageFactory.GetImage(mainForm.ScaleWidth, "btn_arrow_right.png");
            rightArrowOver = ImageFactory.GetImage(mainForm.ScaleWidth, "btn_arrow_right_over.png");


            // The panel starts on the first favourite, which matches the first tab being checked
            // in CreateTabButton.
            selectedArea = mainForm.Config.FavoriteList[0];
            
            // The short-range cache is keyed by the area's X and Y joined with an underscore; X 3
            // and Y 4 give the key "3_4". A miss triggers a fetch, and the key is read again
            // afterwards.
            selectedInfo = (DongnaeInfo)mainForm.WeatherCache.DigitalForecastCache[selectedArea.X + "_" + selectedArea.Y];
            if (selectedInfo == null)
            {
                mainForm.FetchAndLoadMyDfsWeather(selectedArea.X, selectedArea.Y);
                selectedInfo = (DongnaeInfo)mainForm.WeatherCache.DigitalForecastCache[selectedArea.X + "_" + selectedArea.Y];
            }

            // The week cache is keyed by the third '/'-separated field of WeekForecastCode;
            // "a/b/c" gives "c". A code with fewer than three fields makes the index throw
            // IndexOutOfRangeException.
            string code = selectedArea.WeekForecastCode.Split('/')[2];
            selectedWeek = (DalsaLia.Weather.Forecast.WeekForecast)mainForm.WeatherCache.WeekForecastCache[code];
            if (selectedWeek == null)
            {
                mainForm.FetchAndLoadForWeekForecast();
                selectedWeek = (DalsaLia.Weather.Forecast.WeekForecast)mainForm.WeatherCache.WeekForecastCache[code];
                // If the week forecast is still missing, selectedWeek stays null and the week table
                // is left empty; the buttons are created all the same.
            }

            // If today has no first entry, the screen starts on tomorrow and the today button is
            // hidden. If the day after tomorrow has no first entry, the range ends at tomorrow.
            // With no forecast at all, today counts as having no entry.
            DalsaLia.Weather.Forecast.DigitalForecastData fd = (selectedInfo == null) ? null : selectedInfo.DfsData.GetDailyFirstData(0);
            if (fd == null)
            {
                dayName = DayName.TOMORROW;
                startDayName = DayName.TOMORROW;
                endDayName = DayName.THEDAYAFTERTOMORROW;
            }
            else
            {
                dayName = DayName.TODAY;
                startDayName = DayName.TODAY;
                fd = selectedInfo.DfsData.GetDailyFirstData(2);
                if (fd == null)
                {
                    endDayName = DayName.TOMORROW;
                }
                else
                {
                    endDayName = DayName.THEDAYAFTERTOMORROW;
                }
            }

            // CalculateBounds must run first because every Create method places its buttons inside
            // the bands it computes. CreateDayButton also reads the dayName, startDayName and
            // endDayName values set just above.
            CalculateBounds();
            CreateSubButton();
            CreateTabButton();
            CreateDayButton();
            CreateArrowButton();                          
        }
        
        /// <summary>
        /// Both arrow buttons take leftArrow's size and are centred vertically in the dfs band. The
        /// left one sits at x 0 and the right one flush with the right edge of dfsBounds. Example:
        /// with a dfs band at y 155, 300 high, and a 40-pixel arrow, both tops are 155 + (300 - 40)
        /// / 2 = 285.
        /// </summary>
        private void CreateArrowButton()
        {
            Rectangle arrowBounds = new Rectangle(0, 0, leftArrow.Width, leftArrow.Height);

			this.leftArrowButton = new ImageButton();
            this.leftArrowButton.Parent = this;
			leftArrowButton.Bounds = new Rectangle(0, this.dfsBounds.Y + (dfsBounds.Height - arrowBounds.Height) / 2, arrowBounds.Width, arrowBounds.Height);
			this.leftArrowButton.ForeColor = Color.White;
			this.leftArrowButton.BackColor = Color.White;
			this.leftArrowButton.BackgroundImage = leftArrow;
			this.leftArrowButton.PressedImage = leftArrowOver;
			this.leftArrowButton.Font = new Font(FontFamily.GenericSerif, 8, FontStyle.Bold);
			this.leftArrowButton.Text = "";
			this.leftArrowButton.Name = "leftArrowButton";
			// Both arrows share arrowButton_Click, which tells them apart by Name, so the two Name
			// strings here must match the ones it compares.
			this.leftArrowButton.Click += new EventHandler(arrowButton_Click);
            
            
            this.rightArrowButton = new ImageButton();
            this.rightArrowButton.Parent = this;
            rightArrowButton.Bounds = new Rectangle(dfsBounds.Width - arrowBounds.Width, this.dfsBounds.Y + (dfsBounds.Height - arrowBounds.Height) / 2, arrowBounds.Width, arrowBounds.Height);
			this.rightArrowButton.ForeColor = Color.White;
			this.rightArrowButton.BackColor = Color.White;
			this.rightArrowButton.BackgroundImage = rightArrow;
			this.rightArrowButton.PressedImage = rightArrowOver;
			this.rightArrowButton.Font = new Font(FontFamily.GenericSerif, 8, FontStyle.Bold);
			this.rightArrowButton.Text = "";
			this.rightArrowButton.Name = "rightArrowButton";
            this.rightArrowButton.Click += new EventHandler(arrowButton_Click);
            
        }

        /// <summary>
        /// Three equal buttons fill the band width less one RowUnit, starting half a unit in, with
        /// no gaps between them. Example: with a 480-wide band and unit 50, each button is (480 -
        /// 50) / 3 = 143 wide and 35 high. The lefts are 25, 168 and 311.
        /// </summary>
        private void CreateDayButton()
        {
            int unit = RowUnit;

            // Flat-colour bitmaps made by the owner form: a darker one for the normal state and a
            // lighter blue one for the pressed state. All three buttons share them.
            Bitmap upImg = mainForm.MakeBitmap(System.Drawing.Color.FromArgb(63, 74, 107), (dayButtonBounds.Width - unit) / 3, (int)((double)unit * .7));
            Bitmap downImg = mainForm.MakeBitmap(System.Drawing.Color.FromArgb(86, 106, 174), (dayButtonBounds.Width - unit) / 3, (int)((double)unit * .7));
            dayButtons = new BorderImageButton[3];
            string[] dayNames = new string[] { "오늘", "내일", "모레" };

            int buttonWidth = upImg.Width;
            int buttonHeight = upImg.Height;
            // Centres the buttons vertically in the band. Example: band top 105, band height 45
            // and button height 35 give a top of 110.
            int buttonTop = dayButtonBounds.Y + (dayButtonBounds.Height - buttonHeight) / 2;
            int buttonLeft = unit / 2;

            for (int i = 0; i < dayButtons.Length; i++) {
                
                this.dayButtons[i] = new BorderImageButton();
                this.dayButtons[i].BorderColor = System.Drawing.Color.FromArgb(24, 41, 102);
                this.dayButtons[i].Parent = this;
                this.dayButtons[i].Bounds = new Rectangle(buttonLeft, buttonTop, buttonWidth, buttonHeight);
                this.dayButtons[i].ForeColor = Color.White;
                this.dayButtons[i].BackgroundImage = upImg;
                this.dayButtons[i].PressedImage = downImg;
                this.dayButtons[i].Font = new Font(FontFamily.GenericSerif, 8, FontStyle.Regular);
                this.dayButtons[i].Name = "dayButton" + (i + 1);
                this.dayButtons[i].Text = dayNames[i];
                this.dayButtons[i].Click += new EventHandler(dayButton_Click);

                // Buttons for days before startDayName or after endDayName start hidden. For
                // example, with no first entry for index 0, startDayName is TOMORROW and the first
                // button is hidden.
                if (i < (int)startDayName)
                {
                    this.dayButtons[i].Visible = false;
                }
                if (i > (int)endDayName)
                {
                    this.dayButtons[i].Visible = false;
                }

                buttonLeft += buttonWidth;
            }
            // Marks the starting day's button as checked. The constructor has set dayName to the
            // same day as startDayName, so this button is never one of the hidden ones.
            dayButtons[(int)dayName].ButtonStatus = ImageButtonStatus.CHECKED;
        }

        /// <summary>
        /// Tabs take the tab image's size and sit at the bottom of the tab band, 3 pixels above its
        /// lower edge, with a 1-pixel gap between tabs. The left margin equals the band's vertical
        /// slack. Example: band height 55 and a 40 by 100 image give top 12 and lefts 15, 116 and
        /// 217.
        /// </summary>
        private void CreateTabButton()
        {
            Image upImg = ImageFactory.GetImage(mainForm.ScaleWidth, "tab_btn.png");
            Image downImg = ImageFactory.GetImage(mainForm.ScaleWidth, "tab_btn_over.png");
            
            this.tabButtons = new TabImageButton[3];
            int buttonWidth = upImg.Width;
            int buttonHeight = upImg.Height;
            int buttonTop = tabMenuBounds.Y + (tabMenuBounds.Height - buttonHeight) - 3;
            for (int i = 0; i < this.tabButtons.Length; i++) {

                int buttonLeft = (tabMenuBounds.Height - buttonHeight) + i * buttonWidth + i;
                this.tabButtons[i] = new TabImageButton();
                this.tabButtons[i].Parent = this;
                this.tabButtons[i].Bounds = new Rectangle(buttonLeft, buttonTop, buttonWidth, buttonHeight);
                this.tabButtons[i].ForeColor = Color.White;
                this.tabButtons[i].PressedColor = Color.White;
                this.tabButtons[i].BackgroundImage = upImg;
                this.tabButtons[i].PressedImage = downImg;
                // Tabs past the last favourite get the fixed placeholder label.
                // tabMenuButton_Click sends a click on such a tab to the owner's add-location
                // screen instead of selecting an area.
                if (i < mainForm.Config.FavoriteList.Count) {
                    this.tabButtons[i].Text = mainForm.Config.FavoriteList[i].Dong;
                }
                else {
                    this.tabButtons[i].Text = "추가";
                }
                this.tabButtons[i].Font = new Font(FontFamily.GenericSerif, 8, FontStyle.Bold);
                this.tabButtons[i].Name = "areaTabButton" + (i + 1);

                this.tabButtons[i].Click += new EventHandler(tabMenuButton_Click);
            }
            // The first tab starts checked because the constructor selected FavoriteList[0].
            this.tabButtons[0].ButtonStatus = ImageButtonStatus.CHECKED;
        }

        /// <summary>
        /// The two sub-tab buttons split the bottom band into halves: the short-range view on the
        /// left and the week view on the right.
        /// </summary>
        private void CreateSubButton()
        {
            this.dongnaeButton = new ImageButton();
            this.dongnaeButton.Parent = this;
            this.dongnaeButton.Bounds = new Rectangle(this.subButtonBounds.X, this.subButtonBounds.Y, subButtonBounds.Width / 2, this.subButtonBounds.Height);
            this.dongnaeButton.ForeColor = System.Drawing.Color.FromArgb(232, 232, 232);
            this.dongnaeButton.BackColor = System.Drawing.Color.FromArgb(232, 232, 232);
            this.dongnaeButton.BackgroundImage = this.subButtonBg;
            this.dongnaeButton.PressedImage = this.subButtonOverBg;
            this.dongnaeButton.Font = new Font(FontFamily.GenericSerif, 8, FontStyle.Bold);
            this.dongnaeButton.Text = "동네예보";
            
            // type has not been assigned yet, so the checked state here depends on ForecastType's
            // default value. UpdateUI and subTabButton_Click set both statuses again later.
            if (type == ForecastType.DONGNAE)
            {
                this.dongnaeButton.ButtonStatus = ImageButtonStatus.CHECKED;
            }
            else
            {
                this.dongnaeButton.ButtonStatus = ImageButtonStatus.NORMAL;
            }
            this.dongnaeButton.Name = "dongnaeButton";
            dongnaeButton.Click += new EventHandler(subTabButton_Click);

            this.weekButton = new ImageButton();
            this.weekButton.Parent = this;
            this.weekButton.Bounds = new Rectangle(subButtonBounds.Width / 2, subButtonBounds.Y, subButtonBounds.Width / 2, subButtonBounds.Height);
            this.weekButton.ForeColor = System.Drawing.Color.FromArgb(232, 232, 232);
            this.weekButton.BackColor = System.Drawing.Color.FromArgb(232, 232, 232);
            this.weekButton.BackgroundImage = this.subButtonBg;
            this.weekButton.PressedImage = this.subButtonOverBg;
            this.weekButton.Font = new Font(FontFamily.GenericSerif, 8, FontStyle.Bold);
            this.weekButton.Text = "주간예보";
            if (type == ForecastType.WEEK)
            {
                this.weekButton.ButtonStatus = ImageButtonStatus.CHECKED;
            }
            else
            {
                this.weekButton.ButtonStatus = ImageButtonStatus.NORMAL;
            }
            this.weekButton.Name = "weekButton";
            weekButton.Click += new EventHandler(subTabButton_Click);
            

        }

        /// <summary>
        /// Pages through the current day three entries at a time. At either end of the day it steps
        /// into the neighbouring day, and only when that day has entries. Moving to another day
        /// checks data presence only, not startDayName or endDayName.
        /// </summary>
        private void arrowButton_Click(object sender, EventArgs e)
        {
            // Without short-range data there is nothing to page, so the click is ignored.
            if (selectedInfo == null)
                return;
            System.Collections.Generic.List<DalsaLia.Weather.Forecast.DigitalForecastData> fd = selectedInfo.DfsData.GetDayData((int)dayName);
            // Last page index for this day. Example: 7 entries give (7 - 1) / 3 = 2, so the pages
            // hold entries 0-2, 3-5 and 6. With 0 entries, (0 - 1) / 3 is also 0, because integer
            // division truncates toward zero.
            int maxPage = (fd.Count - 1) / 3;
            if (maxPage < 0)
                maxPage = 0;

            Control btn = (Control)sender;
            if (btn.Name.Equals("leftArrowButton")) {
                if (currentForecastPage > 0) {
                    currentForecastPage--;
                    dataChanged = true;
                    using (Graphics g = CreateGraphics())
                        this.Redraw(g);
                }
                else {
                    // Already on the first page: move to the previous day, if there is one and it
                    // has entries.
                    if ((int)dayName > 0) {
                        fd = selectedInfo.DfsData.GetDayData((int)dayName - 1);
                        if (fd == null || fd.Count == 0)
                            return;
                        dayName = (DayName)(((int)dayName) - 1);
                        maxPage = (fd.Count - 1) / 3;
                        if (maxPage < 0)
                            maxPage = 0;
                        // Stepping back lands on the previous day's last page, so the entries read
                        // continuously backwards. For example, a previous day with 8 entries opens
                        // on page 2.
                        currentForecastPage = maxPage;
                        updateDayButtonStatus();
                        dataChanged = true;
                        using (Graphics g = CreateGraphics())
                            this.Redraw(g);
                    }
                }
            }
            else if (btn.Name.Equals("rightArrowButton")) {
                if (currentForecastPage < maxPage) {
                    currentForecastPage++;
                    dataChanged = true;
                    using (Graphics g = CreateGraphics())
                        this.Redraw(g);
                }
                else {
                    // Already on the last page: move to the next day, if it is within the three
                    // days and has entries. That day opens on page 0.
                    if ((int)dayName < 2) {
                        fd = selectedInfo.DfsData.GetDayData((int)dayName + 1);
                        if (fd == null || fd.Count == 0)
                            return;
                        dayName = (DayName)(((int)dayName) + 1);
                        currentForecastPage = 0;
                        updateDayButtonStatus();
                        dataChanged = true;
                        using (Graphics g = CreateGraphics())
                            this.Redraw(g);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the clicked button by Name and makes its index the current day, starting from page
        /// 0. Every other day button is set back to normal.
        /// </summary>
        private void dayButton_Click(object sender, EventArgs e)
        {
            Control btn = (Control)sender;

            for (int i = 0; i < this.dayButtons.Length; i++) {
                if (dayButtons[i].Name.Equals(btn.Name)) {
                    dayButtons[i].ButtonStatus = ImageButtonStatus.CHECKED;
                    dayButtons[i].ForceRedraw();
                    // The button index is cast straight to DayName, relying on dayButtons being in
                    // the same order as the DayName values.
                    dayName = (DayName)i;
                    currentForecastPage = 0;
                    dataChanged = true;
                    using (Graphics g = CreateGraphics())
                        this.Redraw(g);
                }
                else
                {
                    dayButtons[i].ButtonStatus = ImageButtonStatus.NORMAL;
                    dayButtons[i].ForceRedraw();
                }
            }

        }

        /// <summary>
        /// Brings the checked day button into line with dayName after an arrow click changes the
        /// day.
        /// </summary>
        private void updateDayButtonStatus()
        {
            for (int i = 0; i < this.dayButtons.Length; i++)
            {
                if (i == (int)dayName)
                {
                    dayButtons[i].ButtonStatus = ImageButtonStatus.CHECKED;
                    dayButtons[i].ForceRedraw();
                }
                else
                {
                    dayButtons[i].ButtonStatus = ImageButtonStatus.NORMAL;
                    dayButtons[i].ForceRedraw();
                }
            }
        }

        /// <summary>
        /// Works out again which days the current area offers, resets dayName to the first of them
        /// and starts from page 0. It also updates which day buttons are visible and checked.
        /// UpdateUI and subTabButton_Click call it in the short-range view.
        /// </summary>
        private void RefreshDayButtons()
        {
            // No data: hide all day buttons and leave dayName as it is.
            if (selectedInfo == null)
            {
                currentForecastPage = 0;

                for (int i = 0; i < dayButtons.Length; i++)
                {
                    this.dayButtons[i].Visible = false;
                }
                return;
            }

            DalsaLia.Weather.Forecast.DigitalForecastData fd = selectedInfo.DfsData.GetDailyFirstData(0);
            // Without a first entry for index 0, the table starts on tomorrow. The first button is
            // hidden only in the short-range view.
            if (fd == null)
            {
                dayName = DayName.TOMORROW;
                startDayName = DayName.TOMORROW;
                endDayName = DayName.THEDAYAFTERTOMORROW;
                if (type == ForecastType.DONGNAE)
                {
                    dayButtons[0].Visible = false;
                }
            }
            else
            {
                dayName = DayName.TODAY;
                startDayName = DayName.TODAY;
                // An entry for index 2 decides whether the range reaches the day after tomorrow.
                // Without it, the third button is hidden in the short-range view.
                fd = selectedInfo.DfsData.GetDailyFirstData(2);
                if (fd == null)
                {
                    endDayName = DayName.TOMORROW;
                    if (type == ForecastType.DONGNAE)
                    {
                        dayButtons[2].Visible = false;
                    }
                }
                else
                {
                    endDayName = DayName.THEDAYAFTERTOMORROW;
                }
            }

            // Shows the buttons from index 1 up to endDayName. Index 0 is not touched here, so the
            // first button keeps whatever visibility it already had. ToggleDongnaeControl, which
            // follows in UpdateUI, sets it.
            for (int i = 1; i <= (int)endDayName; i++)
            {
                this.dayButtons[i].Visible = true;
            }

            currentForecastPage = 0;
            // Only the button for the reset dayName stays checked.
            for (int i = 0; i < this.dayButtons.Length; i++)
            {
                if (i == (int)dayName)
                {
                    dayButtons[i].ButtonStatus = ImageButtonStatus.CHECKED;
                    dayButtons[i].ForceRedraw();
                }
                else
                {
                    dayButtons[i].ButtonStatus = ImageButtonStatus.NORMAL;
                    dayButtons[i].ForceRedraw();
                }
            }

        }

        /// <summary>
        /// Selects the favourite behind the clicked tab and rebuilds the view for it. A tab with no
        /// favourite behind it opens the owner's add-location screen instead.
        /// </summary>
        private void tabMenuButton_Click(object sender, EventArgs e)
        {
            ImageButton btn = (ImageButton)sender;
            // Reads the last character of the Name as a one-based index, so "areaTabButton2" gives
            // index 1. This only works for names ending in a single digit, as CreateTabButton
            // makes them.
            int index = int.Parse(btn.Name.Substring(btn.Name.Length - 1)) - 1;
            
            if (index < mainForm.Config.FavoriteList.Count)
            {
                selectedArea = mainForm.Config.FavoriteList[index];

                // Loads the new area's data before the tab states change. UpdateUI below runs
                // UpdateData again, then resets the day buttons and redraws.
                this.UpdateData();
                
                for (int i = 0; i < this.tabButtons.Length; i++) {
                    if (i == index) {
                        tabButtons[i].ButtonStatus = ImageButtonStatus.CHECKED;
                    }
                    else
                    {
                        tabButtons[i].ButtonStatus = ImageButtonStatus.NORMAL;
                    }
                    tabButtons[i].ForceRedraw();
                }

                this.UpdateUI(true);
            }
            else
            {
                mainForm.GotoAddLocation();
            }
        }

        /// <summary>
        /// Shows or hides the day and arrow buttons. The today button stays hidden whenever today
        /// has no first entry, and the buttons past endDayName stay hidden, whatever visible says.
        /// With no forecast data everything is hidden, the arrows included.
        /// </summary>
        private void ToggleDongnaeControl(bool visible)
        {
            // The first entry for index 0 decides whether the first day button may be shown. The
            // check is made again here rather than taken from startDayName.
            if (selectedInfo != null)
            {
                DalsaLia.Weather.Forecast.DigitalForecastData fd = selectedInfo.DfsData.GetDailyFirstData(0);
                for (int i = 0; i < dayButtons.Length; i++)
                {
                    if ((fd == null && i == 0) || i > (int)endDayName)
                    {
                        if (dayButtons[i].Visible == true)
                        {
                            this.dayButtons[i].Visible = false;
                        }
                    }
                    else
                    {
                        // Visible is assigned only when it differs from the wanted value.
                        if (dayButtons[i].Visible != visible)
                        {
                            this.dayButtons[i].Visible = visible;
                        }
                    }
                }
            }
            else
            {
                visible = false;
                
                for (int i = 0; i < dayButtons.Length; i++)
                {
                    if (dayButtons[i].Visible == true)
                    {
                        this.dayButtons[i].Visible = false;
                    }
                }
            }

            // Both arrows follow visible, which the branch above forced to false when there is no
            // data.
            if (leftArrowButton.Visible != visible)
            {
                leftArrowButton.Visible = visible;
            }
            if (rightArrowButton.Visible != visible)
            {
                rightArrowButton.Visible = visible;
            }
        }

        /// <summary>
        /// Switches between the week view and the short-range view. It updates both sub-tab
        /// buttons, the day and arrow buttons and the owner's navigation label, then redraws.
        /// </summary>
        private void subTabButton_Click(object sender, EventArgs e)
        {
            Control btn = (Control)sender;
            if (btn.Name.Equals("weekButton"))
            {
                weekButton.ButtonStatus = ImageButtonStatus.CHECKED;
                weekButton.ForceRedraw();
                dongnaeButton.ButtonStatus = ImageButtonStatus.NORMAL;
                dongnaeButton.ForceRedraw();
                type = ForecastType.WEEK;
                // The week view hides the day and arrow buttons because the week table does not
                // page.
                ToggleDongnaeControl(false);
                mainForm.ChangeNavigationLabel(NavigationLabelName.WEEK_FORECAST);
                dataChanged = true;
                using (Graphics g = CreateGraphics())
                    this.Redraw(g);
            }
            else
            {
                weekButton.ButtonStatus = ImageButtonStatus.NORMAL;
                weekButton.ForceRedraw();
                dongnaeButton.ButtonStatus = ImageButtonStatus.CHECKED;
                dongnaeButton.ForceRedraw();
                type = ForecastType.DONGNAE;
                ToggleDongnaeControl(true);
                mainForm.ChangeNavigationLabel(NavigationLabelName.DONGNAE_FORECAST);
                // Switching back resets the view to the first available day and page 0, so the
                // short-range table always reopens at its start.
                RefreshDayButtons();
                dataChanged = true;
                using (Graphics g = CreateGraphics())
                    this.Redraw(g);
            }
        }

        /// <summary>
        /// Stacks the bands from the top, each a multiple of RowUnit. Example with unit 50: tab
        /// band from 0, 55 high; address band from 55, 45 high; day band from 105, 45 high; table
        /// from 155. The sub-button band is the last 50 pixels, and the dfs band takes everything
        /// between.
        /// </summary>
        private void CalculateBounds()
        {
            int unit = RowUnit;
            int top = 0;
            tabMenuBounds = new Rectangle(0, top, mainForm.ScaleWidth, (int)(((double)unit) * 1.1));
            // 50 * 1.1 is 55.000000000000007 in floating point, and the cast truncates it to 55.
            top += (int)(((double)unit) * 1.1);
            addressBounds = new Rectangle(0, top, mainForm.ScaleWidth, (int)(((double)unit) * .9));
            // The address band is 0.9 units high but the next band starts a full unit lower, which
            // leaves a tenth of a unit of space under it. The day band has the same spacing.
            top += (int)(((double)unit) * 1.0);
            dayButtonBounds = new Rectangle(0, top, mainForm.ScaleWidth, (int)(((double)unit) * .9));
            top += (int)(((double)unit) * 1.0);
            this.subButtonBounds = new Rectangle(0, this.Bounds.Height - RowUnit, mainForm.ScaleWidth, RowUnit);
            // The dfs band spans from the table's top down to the sub-button band. A panel shorter
            // than the bands above gives a negative height.
            this.dfsBounds = new Rectangle(0, top, mainForm.ScaleWidth, this.Bounds.Height - top - this.subButtonBounds.Height);
            // The top slice of the dfs band, 0.6 units high, holds the publication time and the
            // maximum and minimum temperatures. The short-range grid starts below it.
            this.tmxBounds = new Rectangle(this.dfsBounds.X, this.dfsBounds.Y, this.dfsBounds.Width, (int)(((double)unit) * .6));
        }

        /// <summary>
        /// Called after the favourite list changes. It keeps the current area if it is still
        /// listed, otherwise it falls back to the last favourite, or to none. It then relabels,
        /// checks and shows or hides the tabs, and rebuilds the view through UpdateUI(true).
        /// </summary>
        public void LocationUpdated()
        {

            int myIndex = -1;
            for (int i = 0; i < mainForm.Config.FavoriteList.Count; i++)
            {
                // Finds the current area in the list with ==. If it appears more than once, the
                // last match wins.
                if (selectedArea == mainForm.Config.FavoriteList[i])
                {
                    myIndex = i;
                }
            }
            if (myIndex < 0)
            {
                if (mainForm.Config.FavoriteList.Count > 0)
                {
                    selectedArea = mainForm.Config.FavoriteList[mainForm.Config.FavoriteList.Count - 1];
                    // The loop below checks the new selection's tab.
                    myIndex = mainForm.Config.FavoriteList.Count - 1;
                }
                else
                {
                    selectedArea = null;
                }
            }

            // Each tab is handled as one of three cases: a favourite, the single placeholder tab
            // right after the favourites, or an unused tab.
            for (int i = 0; i < this.tabButtons.Length; i++)
            {
                if (i < mainForm.Config.FavoriteList.Count)
                {
                    this.tabButtons[i].Text = mainForm.Config.FavoriteList[i].Dong;
                    // Only the selected favourite's tab stays checked.
                    this.tabButtons[i].ButtonStatus = (i == myIndex) ? ImageButtonStatus.CHECKED : ImageButtonStatus.NORMAL;
                    this.tabButtons[i].ForceRedraw();
                    this.tabButtons[i].Visible = true;
                }
                else if (i < mainForm.Config.FavoriteList.Count + 1)
                {
                    // Exactly one tab after the favourites shows the placeholder label. Example
                    // with one favourite: tab 0 shows its Dong, tab 1 the placeholder, and tab 2
                    // is hidden. With three favourites no placeholder tab remains.
                    this.tabButtons[i].Text = "추가";
                    if (this.tabButtons[i].ButtonStatus == ImageButtonStatus.CHECKED)
                    {
                        this.tabButtons[i].ButtonStatus = ImageButtonStatus.NORMAL;
                        this.tabButtons[i].ForceRedraw();
                    }
                    this.tabButtons[i].Visible = true;
                }
                else
                {
                    if (this.tabButtons[i].ButtonStatus == ImageButtonStatus.CHECKED)
                    {
                        this.tabButtons[i].ButtonStatus = ImageButtonStatus.NORMAL;
                        this.tabButtons[i].ForceRedraw();
                    }
                    // Unused tabs lose their text and checked state as well as being hidden.
                    this.tabButtons[i].Text = "";
                    this.tabButtons[i].Visible = false;
                }
            }

            this.UpdateUI(true);
        }

        /// <summary>
        /// Loads selectedInfo and selectedWeek for selectedArea from the owner's cache, fetching
        /// once on a miss. It clears both when no area is selected, then sets dataChanged so that
        /// the next Redraw repaints.
        /// </summary>
        public void UpdateData()
        {
            if (selectedArea != null)
            {
                selectedInfo = (DongnaeInfo)mainForm.WeatherCache.DigitalForecastCache[selectedArea.X + "_" + selectedArea.Y];
                if (selectedInfo == null)
                {
                    mainForm.FetchAndLoadMyDfsWeather(selectedArea.X, selectedArea.Y);
                    selectedInfo = (DongnaeInfo)mainForm.WeatherCache.DigitalForecastCache[selectedArea.X + "_" + selectedArea.Y];
                }

                // Uses the same third '/'-separated field as the constructor, so both look up the
                // same week cache key.
                string code = selectedArea.WeekForecastCode.Split('/')[2];
                selectedWeek = (DalsaLia.Weather.Forecast.WeekForecast)mainForm.WeatherCache.WeekForecastCache[code];
                if (selectedWeek == null)
                {
                    mainForm.FetchAndLoadForWeekForecast();
                    selectedWeek = (DalsaLia.Weather.Forecast.WeekForecast)mainForm.WeatherCache.WeekForecastCache[code];
                    // A week forecast still missing after the fetch ends the method here, so
                    // dataChanged is left as it was. selectedInfo has already been updated by
                    // then.
                    if (selectedWeek == null)
                        return;
                }
            }
            else
            {
                // With no area selected, both forecasts are cleared, and Draw then paints only the
                // default lines.
                selectedInfo = null;
                selectedWeek = null;
            }
            dataChanged = true;
        }

        /// <summary>
        /// Reloads data, brings the day and arrow buttons in line with the current view, and
        /// repaints at once when redraw is true. It then sets the two sub-tab states from type.
        /// </summary>
        public void UpdateUI(bool redraw)
        {
            UpdateData();
            if (type == ForecastType.DONGNAE)
            {
                // Runs before ToggleDongnaeControl so that dayName, startDayName and endDayName
                // are current when visibility is decided.
                RefreshDayButtons();
                if (selectedArea != null)
                {
                    ToggleDongnaeControl(true);
                }
                else
                {
                    ToggleDongnaeControl(false);
                }
            }
            else
            {
                ToggleDongnaeControl(false);
            }
            if(redraw) {
                using (Graphics g = CreateGraphics())
                    Redraw(g);
            }

            // These statuses are assigned without ForceRedraw, unlike in subTabButton_Click.
            if (type == ForecastType.DONGNAE)
            {
                dongnaeButton.ButtonStatus = Images.ImageButtonStatus.CHECKED;
                weekButton.ButtonStatus = Images.ImageButtonStatus.NORMAL;
            }
            else
            {
                dongnaeButton.ButtonStatus = Images.ImageButtonStatus.NORMAL;
                weekButton.ButtonStatus = Images.ImageButtonStatus.CHECKED;
            }
			
        }

        /// <summary>
        /// Returns the panel to the short-range view and reloads data. It does not repaint, which
        /// leaves painting to the next Paint event.
        /// </summary>
        public void InitStatus() {
            type = ForecastType.DONGNAE;
            UpdateUI(false);
        }

        /// <summary>
        /// Every Paint event goes through the off-screen buffer, so exposing the panel copies the
        /// last drawn image without recomputing the tables when nothing has changed.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Redraw(e.Graphics);
        }

        /// <summary>
        /// Double-buffered paint. Draw writes into backgroundBuffer only while dataChanged is set,
        /// and the whole buffer is then copied to g at 0,0.
        /// </summary>
        private void Redraw(Graphics g) {
            // The buffer is created once, at the panel's size on the first Redraw, and keeps that
            // size afterwards.
            if (backgroundBuffer == null) {
                backgroundBuffer = new Bitmap(Width, Height);
                backgroundDC = Graphics.FromImage(backgroundBuffer);
            }
            if (dataChanged)
            {
                this.Draw(backgroundDC);
            }
            g.DrawImage(backgroundBuffer, 0, 0);
        }


        /// <summary>
        /// Releases the pens, brushes, buffer Graphics and buffer bitmap before the base Panel
        /// disposes, whatever the value of disposing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (blackPen != null)
                blackPen.Dispose();
            if (colorPen != null)
                colorPen.Dispose();
            if (lightBluePen != null)
                lightBluePen.Dispose();
            if (whiteBrush != null)
                whiteBrush.Dispose();
            if (blueBrush != null)
                blueBrush.Dispose();
            if (nearWhiteBrush != null)
                nearWhiteBrush.Dispose();
            if (darkBlueBrush != null)
                darkBlueBrush.Dispose();
            if (mediumBlueBrush != null)
                mediumBlueBrush.Dispose();
            if (backgroundDC != null)
                backgroundDC.Dispose();
            if (backgroundBuffer != null)
                backgroundBuffer.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Chooses what goes into the buffer. With no area, or no short-range data for it in the
        /// cache, it draws a cleared frame with the default lines. Otherwise it draws the table for
        /// type.
        /// </summary>
        private void Draw(Graphics g)
        {
            if (selectedArea != null)
            {
                // Reads the cache again without fetching, so data dropped from the cache since
                // UpdateData ran falls back to the default frame instead of a fetch during
                // painting.
                selectedInfo = (DongnaeInfo)mainForm.WeatherCache.DigitalForecastCache[selectedArea.X + "_" + selectedArea.Y];
                if (selectedInfo == null)
                {
                    g.Clear(this.BackColor);
                    DrawDefault(g);
                    return;
                }
                if (type == ForecastType.DONGNAE) {
                    DrawDongnaeForecast(g);
                }
                else if (type == ForecastType.WEEK) {
                    DrawWeekForecast(g);
                }
            }
            else
            {
                g.Clear(this.BackColor);
                DrawDefault(g);
            }
        }

        /// <summary>
        /// Draws a black line along the top of the tab band and a 2-pixel blue line just above its
        /// bottom, under the tabs. Every view starts with these two lines.
        /// </summary>
        private void DrawDefault(Graphics g)
        {
            g.DrawLine(blackPen, tabMenuBounds.X, tabMenuBounds.Y, tabMenuBounds.Width, tabMenuBounds.Y);
            g.DrawLine(colorPen, tabMenuBounds.X, tabMenuBounds.Y + tabMenuBounds.Height - 2, tabMenuBounds.Width, tabMenuBounds.Y + tabMenuBounds.Height - 2);
        }

        /// <summary>
        /// Draws the week view: the city name and publication time in the address band, then a
        /// four-column table with one row per forecast day for the first location, and a notice
        /// line below it.
        /// </summary>
        private void DrawWeekForecast(Graphics g)
        {
            g.Clear(this.BackColor);

            DrawDefault(g);
            // The black line under the address band is drawn before the null check, so it shows
            // even when there is no week forecast.
            g.DrawLine(blackPen, addressBounds.X, addressBounds.Y + addressBounds.Height - 1, addressBounds.Width, addressBounds.Y + addressBounds.Height - 1);

            int unit = RowUnit;
            if (selectedWeek == null)
                return;

            string addressStr = "";
            // addressStr holds the CityName of the first location, the one the table shows.
            foreach (DalsaLia.Weather.Forecast.WeekForecastLocation wl in selectedWeek.Location)
            {
                addressStr = wl.CityName;
                break;
            }
            SizeF adrSize = g.MeasureString(addressStr, defaultSmallFont);
            // Text is inset by half its own height from the left, and is centred vertically in the
            // address band.
            g.DrawString(addressStr, defaultSmallFont, whiteBrush, adrSize.Height / 2, addressBounds.Y + (addressBounds.Height - adrSize.Height) / 2);


            int gapX = (int)(adrSize.Height / 2);

            DateTime tmfc = StringUtils.ParseTmfc(selectedWeek.Tm);
            // The publication time is right-aligned, inset by half its own height from the right
            // edge.
            string str = tmfc.ToString("yyyy. MM. dd. HH시 발표");

            adrSize = g.MeasureString(str, defaultSmallFont);
            g.DrawString(str, defaultSmallFont, whiteBrush, addressBounds.Width - adrSize.Width - adrSize.Height / 2, addressBounds.Y + (addressBounds.Height - adrSize.Height) / 2);
            
            // The table area is inset by gapX (half the small font's line height) on every side
            // and starts gapX below the day band's top. The day band is empty in this view because
            // the day buttons are hidden.
            Rectangle innerRectangle = new Rectangle(gapX, dayButtonBounds.Y + gapX, Width - gapX * 2, dfsBounds.Height + tmxBounds.Height + dayButtonBounds.Height - gapX);
            
            // Column widths as percentages of the table width. Example: a width of 440 gives 88,
            // 154, 110 and 88 pixels.
            int[] gridsize = new int[] {20, 35, 25, 20};
            // labelTop holds the rectangle's X and labelLeft its Y. currentLeft and currentTop
            // below take them in the same crossed order, so they end up at the rectangle's left
            // and top.
            int labelTop = innerRectangle.X;
            int labelLeft = innerRectangle.Y;
            int labelWidth = innerRectangle.Width;
            int labelHeight = (int)(unit * .7f);
            int currentLeft = 0;
            int currentTop = 0;
            int cellWidth = 0;
            int cellHeight = RowUnit;

            Rectangle cellRectangle = new Rectangle(innerRectangle.X, innerRectangle.Y, innerRectangle.Width, labelHeight);

            g.FillRectangle(darkBlueBrush, cellRectangle);
            g.DrawRectangle(lightBluePen, cellRectangle);


            currentLeft = labelTop;
            currentTop = labelLeft;
            cellWidth = 0;
            string label;
            // Each case ends in continue, which in a for loop still runs the iterator, so
            // currentLeft advances by that column's width every time. Columns 0 to 2 draw a
            // divider at their right edge, and the last column uses the table border.
            for (int i = 0; i < gridsize.Length; currentLeft += cellWidth, i++)
            {
                cellWidth = (int)(innerRectangle.Width * ((double)gridsize[i] / 100));

                switch (i)
                {
                    case 0:
                        g.DrawLine(lightBluePen, currentLeft + cellWidth, cellRectangle.Y, currentLeft + cellWidth, cellRectangle.Y + cellRectangle.Height);
                        adrSize = g.MeasureString("날짜", defaultSmallFont);
                        g.DrawString("날짜", defaultSmallFont, nearWhiteBrush, currentLeft + (cellWidth - adrSize.Width) / 2, currentTop + (labelHeight - adrSize.Height) / 2);
                        continue;
                    case 1:
                        g.DrawLine(lightBluePen, currentLeft + cellWidth, cellRectangle.Y, currentLeft + cellWidth, cellRectangle.Y + cellRectangle.Height);
                        adrSize = g.MeasureString("날씨", defaultSmallFont);
                        g.DrawString("날씨", defaultSmallFont, nearWhiteBrush, currentLeft + (cellWidth - adrSize.Width) / 2, currentTop + (labelHeight - adrSize.Height) / 2);
                        continue;
                    case 2:
                        g.DrawLine(lightBluePen, currentLeft + cellWidth, cellRectangle.Y, currentLeft + cellWidth, cellRectangle.Y + cellRectangle.Height);
                        adrSize = g.MeasureString("기온", defaultSmallFont);
                        g.DrawString("기온", defaultSmallFont, nearWhiteBrush, currentLeft + (cellWidth - adrSize.Width) / 2, currentTop + (labelHeight - adrSize.Height) / 2);
                        continue;
                    case 3:
                        adrSize = g.MeasureString("신뢰도", defaultSmallFont);
                        g.DrawString("신뢰도", defaultSmallFont, nearWhiteBrush, currentLeft + (cellWidth - adrSize.Width) / 2, currentTop + (labelHeight - adrSize.Height) / 2);
                        continue;
                    default:
                        continue;
                }
            }

            // Only the first location's rows are drawn; the break after the inner loop stops the
            // foreach.
            foreach (DalsaLia.Weather.Forecast.WeekForecastLocation wfl in selectedWeek.Location)
            {
                for (int i = 0; i < wfl.Data.Count; i++)
                {
                    DalsaLia.Weather.Forecast.WeekForecastData wfd = wfl.Data[i];

                    cellHeight = RowUnit;

                    // Each row starts right under the previous one, beginning under the header
                    // row, and is one RowUnit high.
                    cellRectangle.Y += cellRectangle.Height;
                    cellRectangle.Height = cellHeight;
                    currentLeft = cellRectangle.X;
                    currentTop = cellRectangle.Y;

                    // Odd rows are filled dark blue and even rows keep the cleared background,
                    // which gives alternating stripes.
                    if (i % 2 == 1)
                    {
                        g.FillRectangle(darkBlueBrush, cellRectangle);
                    }
                    g.DrawRectangle(lightBluePen, cellRectangle);
                    for (int j = 0; j < gridsize.Length; currentLeft += cellWidth, j++)
                    {
                        cellWidth = (int)(cellRectangle.Width * ((double)gridsize[j] / 100));
                        switch (j)
                        {
                            case 0:
                                g.DrawLine(lightBluePen, currentLeft + cellWidth, cellRectangle.Y, currentLeft + cellWidth, cellRectangle.Y + cellRectangle.Height);
                                DateTime dt = StringUtils.ParseWeekTmFc(wfd.TmEf);
                                // Day of the month followed by the abbreviated weekday in
                                // brackets, in the current culture.
                                label = dt.ToString("dd(ddd)");
                                adrSize = g.MeasureString(label, defaultSmallFont);
                                g.DrawString(label, defaultSmallFont, nearWhiteBrush, currentLeft + (cellWidth - adrSize.Width) / 2, currentTop + (cellHeight - adrSize.Height) / 2);
                                continue;
                            case 1:
                                g.DrawLine(lightBluePen, currentLeft + cellWidth, cellRectangle.Y, currentLeft + cellWidth, cellRectangle.Y + cellRectangle.Height);
                                Image icon = mainForm.GetWeatherIcon(WeatherUtils.MakeIconCode(wfd.Wf));
                                // The weather icon is drawn at the cell's top-left corner plus one
                                // pixel, and the description text follows to the right of the
                                // icon.
                                g.DrawImage(icon, currentLeft + 1, currentTop + 1);
                                label = wfd.Wf;
                                adrSize = g.MeasureString(label, defaultSmallFont);
                                g.DrawString(label, defaultSmallFont, nearWhiteBrush, currentLeft + icon.Width + 1, currentTop + (cellHeight - adrSize.Height) / 2);
                                continue;
                            case 2:
                                g.DrawLine(lightBluePen, currentLeft + cellWidth, cellRectangle.Y, currentLeft + cellWidth, cellRectangle.Y + cellRectangle.Height);
                                // Shows the maximum and minimum temperatures with a slash between
                                // them.
                                label = wfd.Tmx + "℃/" + wfd.Tmn + "℃";
                                adrSize = g.MeasureString(label, defaultSmallFont);
                                g.DrawString(label, defaultSmallFont, nearWhiteBrush, currentLeft + (cellWidth - adrSize.Width) / 2, currentTop + (cellHeight - adrSize.Height) / 2);
                                continue;
                            case 3:
                                label = wfd.Reliability;
                                adrSize = g.MeasureString(label, defaultSmallFont);
                                g.DrawString(label, defaultSmallFont, nearWhiteBrush, currentLeft + (cellWidth - adrSize.Width) / 2, currentTop + (cellHeight - adrSize.Height) / 2);
                                continue;
                            default:
                                continue;
                        }
                    }
                }
                break;
            }


            // One more RowUnit-high rectangle below the last row holds the reliability notice.
            cellRectangle.Y += cellRectangle.Height;
            cellRectangle.Height = cellHeight;

            
            string noticeStr = "* 주간예보 신뢰도 정보 : 다음날 발표 주간예보가 계속 유지될 가능성에 대한 정보임(높음,보통,낮음)";
            SizeF noticeSize = g.MeasureString(noticeStr, defaultTinyFont);
            // Moves the notice down by a quarter of the space left in that rectangle. Example: a
            // 50-high row and 10-high text move it down (50 - 10) / 4 = 10 pixels.
            cellRectangle.Y += (int)(((double)(cellRectangle.Height - noticeSize.Height)) / 4);
            // Drawing into a rectangle lets the long notice wrap within the table width.
            g.DrawString(noticeStr, defaultTinyFont, nearWhiteBrush, cellRectangle);
        }


        /// <summary>
        /// Draws the short-range view for dayName and currentForecastPage. It shows the address,
        /// the publication time and the day's maximum and minimum, then a grid with a label column
        /// and up to three entry columns. Rain and snow cells may span several columns.
        /// </summary>
        private void DrawDongnaeForecast(Graphics g)
        {
            g.Clear(this.BackColor);

            DrawDefault(g);
            g.DrawLine(blackPen, addressBounds.X, addressBounds.Y + addressBounds.Height - 1, addressBounds.Width, addressBounds.Y + addressBounds.Height - 1);

            int unit = RowUnit;
            if (selectedInfo == null)
                return;

            SizeF adrSize = g.MeasureString(selectedArea.Address, defaultSmallFont);
            g.DrawString(selectedArea.Address, defaultSmallFont, whiteBrush, adrSize.Height / 2, addressBounds.Y + (addressBounds.Height - adrSize.Height) / 2);

            // The maximum and minimum shown in the top slice come from the day's first entry.
            DalsaLia.Weather.Forecast.DigitalForecastData firstData = selectedInfo.DfsData.GetDailyFirstData((int)dayName);

            DateTime tmfc = StringUtils.ParseTmfc(selectedInfo.DfsData.Tm);
            string str = tmfc.ToString("yyyy. MM. dd. HH:mm 발표");

            adrSize = g.MeasureString(str, defaultSmallFont);
            g.DrawString(str, defaultSmallFont, whiteBrush, adrSize.Height / 2, tmxBounds.Y);

            
            
            str = "최고 " + firstData.TmxEx + "℃ | 최저 " + firstData.TmnEx + "℃";
            adrSize = g.MeasureString(str, defaultSmallFont);
            g.DrawString(str, defaultSmallFont, whiteBrush, tmxBounds.Width - adrSize.Width - adrSize.Height / 2, tmxBounds.Y);

            int gapX = RowUnit;
            // The grid is inset by one RowUnit on the left and right, and starts under the top
            // slice of the dfs band.
            Rectangle innerRectangle = new Rectangle(gapX, dfsBounds.Y + tmxBounds.Height, dfsBounds.Width - gapX * 2, dfsBounds.Height - tmxBounds.Height);

            int labelTop = innerRectangle.Y;
            int labelLeft = innerRectangle.X;
            int labelWidth = innerRectangle.Width;
            // The label column takes the width divided by 4.5, and the rest is split into three
            // equal entry columns. Example: a width of 380 gives a label column of 84 and entry
            // columns of (380 - 84) / 3 = 98.
            int gridWidth = (int)(labelWidth / 4.5);
            int cellWidth = (labelWidth - gridWidth) / 3;

            adrSize = g.MeasureString(" 00시 ", defaultTinyFont);

            Rectangle cellRectangle = new Rectangle(labelLeft, labelTop, (int)adrSize.Width, (int)(adrSize.Height * 1.2));

            int currentLeft = innerRectangle.X;

            // Entries beginIndex to endIndex - 1 appear on this page. Example: 8 entries on page 2
            // give beginIndex 6 and endIndex 8, which is two columns. Example: 8 entries on page 0
            // give 0 and 3.
            int beginIndex = currentForecastPage * 3;
            int endIndex;
            System.Collections.Generic.List<DalsaLia.Weather.Forecast.DigitalForecastData> fd = selectedInfo.DfsData.GetDayData((int)dayName);
            if ((currentForecastPage + 1) * 3 < fd.Count)
            {
                endIndex = (currentForecastPage + 1) * 3;   
            }
            else
            {
                endIndex = fd.Count;
            }

            // The snow row is shown when any entry of the day, not just of this page, has a snow
            // value other than "-". This keeps the row layout the same on every page of a day.
            bool hasSnow = false;
            foreach (DalsaLia.Weather.Forecast.DigitalForecastData d in fd)
            {
                if (!WeatherUtils.MakeS12Kor(d.S12).Equals("-"))
                {
                    hasSnow = true;
                    break;
                }
            }

            int[] rainTermBeginIndexes = new int[] { -1, -1 };
            int[] rainTermEndIndexes = new int[] { -1, -1 };
            int tempIndex = 0;
            int i = beginIndex;
            // Column i shows fd[i - 1], so a group boundary falls where i % 4 == 1. i == 1 is
            // excluded because column 1 is the first data column of page 0, where a span opens
            // rather than closes. Example, page 1 with six or more entries: beginIndex 3 and
            // endIndex 6. Column 4 opens span 0, and column 5 closes it and opens span 1. With five
            // entries, column 5 is the page's last column and still opens span 1.
            for (; i <= endIndex && beginIndex < endIndex; i++)
            {
                if (i == beginIndex + 1)
                {
                    rainTermBeginIndexes[tempIndex] = i;
                }
                if (i != 1 && i % 4 == 1)
                {
                    rainTermEndIndexes[tempIndex] = i;

                    if (i <= endIndex)
                    {
                        rainTermBeginIndexes[++tempIndex] = i;
                    }
                }
            }

            // When the loop ends, i is endIndex + 1, so a span still open runs to the page's right
            // edge. Example, page 0 with three entries: span 0 opens at column 1 and closes at 4,
            // which covers three columns.
            if (rainTermEndIndexes[tempIndex] == -1)
            {
                rainTermEndIndexes[tempIndex] = i;
            }

            // tempIndex now counts the spans already drawn while the columns are painted.
            tempIndex = 0;
            
            // Pass i == beginIndex draws the label column, and each later pass draws the entry
            // fd[i - 1] as one column. When beginIndex is not below endIndex, for example on an
            // empty day, no grid is drawn.
            for (i = beginIndex; i <= endIndex && beginIndex < endIndex; i++)
            {
                int currentTop1;
                int currentHeight;
                int currentWidth;
                if (i == beginIndex)
                {
                    currentTop1 = labelTop;
                    // Number of entry columns on this page, at most 3, used to size the header
                    // fill.
                    currentWidth = endIndex - beginIndex;
                    if (currentWidth > 3)
                    {
                        currentWidth = 3;
                    }
                    currentHeight = (int)((double)unit * .75);
                    // The hour row's background is filled across the label column and only the
                    // columns used on this page. Example: two columns trim one cellWidth of 98
                    // from a width of 380.
                    cellRectangle = new Rectangle(innerRectangle.X, currentTop1, innerRectangle.Width - (3 - currentWidth) * cellWidth, currentHeight);

                    currentHeight = (int)((double)unit * .75);
                    g.FillRectangle(mediumBlueBrush, cellRectangle);
                    // Only the hour row draws a top line. Each lower row draws its sides and
                    // bottom and relies on the bottom line of the row above.
                    g.DrawLine(lightBluePen, currentLeft, currentTop1, currentLeft + gridWidth, currentTop1);
                    g.DrawLine(lightBluePen, currentLeft, currentTop1, currentLeft, currentTop1 + currentHeight);
                    g.DrawLine(lightBluePen, currentLeft, currentTop1 + currentHeight, currentLeft + gridWidth, currentTop1 + currentHeight);
                    g.DrawLine(lightBluePen, currentLeft + gridWidth, currentTop1, currentLeft + gridWidth, currentTop1 + currentHeight);

                    adrSize = g.MeasureString("시간", defaultSmallFont);
                    g.DrawString("시간", defaultSmallFont, nearWhiteBrush, currentLeft + (gridWidth - adrSize.Width) / 2, currentTop1 + (currentHeight - adrSize.Height) / 2);
                    currentTop1 += currentHeight;

                    // The weather row is twice as tall as the others so that an icon and a text
                    // line fit in it.
                    currentHeight = (int)((double)unit * 1.5);
                    g.DrawLine(lightBluePen, currentLeft, currentTop1, currentLeft, currentTop1 + currentHeight);
                    g.DrawLine(lightBluePen, currentLeft, currentTop1 + currentHeight, currentLeft + gridWidth, currentTop1 + currentHeight);
                    g.DrawLine(lightBluePen, currentLeft + gridWidth, currentTop1, currentLeft + gridWidth, currentTop1 + currentHeight);

                    adrSize = g.MeasureString("날씨", defaultSmallFont);
                    g.DrawString("날씨", defaultSmallFont, nearWhiteBrush, currentLeft + (gridWidth - adrSize.Width) / 2, currentTop1 + (currentHeight - adrSize.Height) / 2);
                    currentTop1 += currentHeight;

                    currentHeight = (int)((double)unit * .75);
                    g.DrawLine(lightBluePen, currentLeft, currentTop1, currentLeft, currentTop1 + currentHeight);
                    g.DrawLine(lightBluePen, currentLeft, currentTop1 + currentHeight, currentLeft + gridWidth, currentTop1 + currentHeight);
                    g.DrawLine(lightBluePen, currentLeft + gridWidth, currentTop1, currentLeft + gridWidth, currentTop1 + currentHeight);

                    adrSize = g.MeasureString("강수확률", defaultSmallFont);
                    g.DrawString("강수확률", defaultSmallFont, nearWhiteBrush, currentLeft + (gridWidth - adrSize.Width) / 2, currentTop1 + (currentHeight - adrSize.Height) / 2);
                    currentTop1 += currentHeight;

                    currentHeight = (int)((double)unit * .75);
                    cellRectangle.Y = currentTop1 + 1;
                    cellRectangle.Height = currentHeight - 1;

                    g.DrawLine(lightBluePen, currentLeft, currentTop1, currentLeft, currentTop1 + currentHeight);
                    g.DrawLine(lightBluePen, currentLeft, currentTop1 + currentHeight, currentLeft + gridWidth, currentTop1 + currentHeight);
                    g.DrawLine(lightBluePen, currentLeft + gridWidth, currentTop1, currentLeft + gridWidth, currentTop1 + currentHeight);

                    adrSize = g.MeasureString("강수량", defaultSmallFont);
                    g.DrawString("강수량", defaultSmallFont, nearWhiteBrush, currentLeft + (gridWidth - adrSize.Width) / 2, currentTop1 + (currentHeight - adrSize.Height) / 2);
                    currentTop1 += currentHeight;

                    // The snow label row exists only when hasSnow is set. The entry columns skip
                    // the same height in that case, so the rows stay aligned.
                    if (hasSnow) {
                        currentHeight = (int)((double)unit * .75);
                        cellRectangle.Y = currentTop1 + 1;
                        cellRectangle.Height = currentHeight - 1;

                        g.DrawLine(lightBluePen, currentLeft, currentTop1, currentLeft, currentTop1 + currentHeight);
                        g.DrawLine(lightBluePen, currentLeft, currentTop1 + currentHeight, currentLeft + gridWidth, currentTop1 + currentHeight);
                        g.DrawLine(lightBluePen, currentLeft + gridWidth, currentTop1, currentLeft + gridWidth, currentTop1 + currentHeight);

                        adrSize = g.MeasureString("적설량", defaultSmallFont);
                        g.DrawString("적설량", defaultSmallFont, nearWhiteBrush, currentLeft + (gridWidth - adrSize.Width) / 2, currentTop1 + (currentHeight - adrSize.Height) / 2);
                        currentTop1 += currentHeight;
                    }

                    currentHeight = (int)((double)unit * .75);
                    g.DrawLine(lightBluePen, currentLeft, currentTop1, currentLeft, currentTop1 + currentHeight);
                    g.DrawLine(lightBluePen, currentLeft, currentTop1 + currentHeight, currentLeft + gridWidth, currentTop1 + currentHeight);
                    g.DrawLine(lightBluePen, currentLeft + gridWidth, currentTop1, currentLeft + gridWidth, currentTop1 + currentHeight);

                    adrSize = g.MeasureString("기온", defaultSmallFont);
                    g.DrawString("기온", defaultSmallFont, nearWhiteBrush, currentLeft + (gridWidth - adrSize.Width) / 2, currentTop1 + (currentHeight - adrSize.Height) / 2);
                    currentTop1 += currentHeight;

                    currentHeight = (int)((double)unit * .75);
                    cellRectangle.Y = currentTop1 + 1;
                    cellRectangle.Height = currentHeight - 1;

                    g.DrawLine(lightBluePen, currentLeft, currentTop1, currentLeft, currentTop1 + currentHeight);
                    g.DrawLine(lightBluePen, currentLeft, currentTop1 + currentHeight, currentLeft + gridWidth, currentTop1 + currentHeight);
                    g.DrawLine(lightBluePen, currentLeft + gridWidth, currentTop1, currentLeft + gridWidth, currentTop1 + currentHeight);

                    adrSize = g.MeasureString("풍향", defaultSmallFont);
                    g.DrawString("풍향", defaultSmallFont, nearWhiteBrush, currentLeft + (gridWidth - adrSize.Width) / 2, currentTop1 + (currentHeight - adrSize.Height) / 2);
                    currentTop1 += currentHeight;

                    currentHeight = (int)((double)unit * .75);
                    g.DrawLine(lightBluePen, currentLeft, currentTop1, currentLeft, currentTop1 + currentHeight);
                    g.DrawLine(lightBluePen, currentLeft, currentTop1 + currentHeight, currentLeft + gridWidth, currentTop1 + currentHeight);
                    g.DrawLine(lightBluePen, currentLeft + gridWidth, currentTop1, currentLeft + gridWidth, currentTop1 + currentHeight);

                    adrSize = g.MeasureString("풍속", defaultSmallFont);
                    g.DrawString("풍속", defaultSmallFont, nearWhiteBrush, currentLeft + (gridWidth - adrSize.Width) / 2, currentTop1 + (currentHeight - adrSize.Height) / 2);
                    currentTop1 += currentHeight;

                    currentHeight = (int)((double)unit * .75);
                    cellRectangle.Y = currentTop1 + 1;
                    cellRectangle.Height = currentHeight - 1;

                    g.DrawLine(lightBluePen, currentLeft, currentTop1, currentLeft, currentTop1 + currentHeight);
                    g.DrawLine(lightBluePen, currentLeft, currentTop1 + currentHeight, currentLeft + gridWidth, currentTop1 + currentHeight);
                    g.DrawLine(lightBluePen, currentLeft + gridWidth, currentTop1, currentLeft + gridWidth, currentTop1 + currentHeight);

                    adrSize = g.MeasureString("습도", defaultSmallFont);
                    g.DrawString("습도", defaultSmallFont, nearWhiteBrush, currentLeft + (gridWidth - adrSize.Width) / 2, currentTop1 + (currentHeight - adrSize.Height) / 2);
                    currentTop1 += currentHeight;

                    // The entry columns start right after the label column.
                    currentLeft += gridWidth;
                }
                else
                {
                    int currentTop = labelTop;
                    // Column i shows fd[i - 1], because column beginIndex is taken by the labels.
                    DalsaLia.Weather.Forecast.DigitalForecastData d = fd[i - 1];
                    int hour = StringUtils.ParseInt(d.Hour);

                    currentHeight = (int)((double)unit * .75);
                    g.DrawLine(lightBluePen, currentLeft, currentTop, currentLeft + cellWidth, currentTop);
                    g.DrawLine(lightBluePen, currentLeft, currentTop, currentLeft, currentTop + currentHeight);
                    g.DrawLine(lightBluePen, currentLeft, currentTop + currentHeight, currentLeft + cellWidth, currentTop + currentHeight);
                    g.DrawLine(lightBluePen, currentLeft + cellWidth, currentTop, currentLeft + cellWidth, currentTop + currentHeight);
                    
                    string label = hour + "시";
                    adrSize = g.MeasureString(label, defaultSmallFont);
                    g.DrawString(label, defaultSmallFont, nearWhiteBrush, currentLeft + (cellWidth - adrSize.Width) / 2, currentTop + (currentHeight - adrSize.Height) / 2);
                    currentTop += currentHeight;

                    currentHeight = (int)((double)unit * 1.5);
                    g.DrawLine(lightBluePen, currentLeft, currentTop, currentLeft + cellWidth, currentTop);
                    g.DrawLine(lightBluePen, currentLeft, currentTop, currentLeft, currentTop + currentHeight);
                    g.DrawLine(lightBluePen, currentLeft, currentTop + currentHeight, currentLeft + cellWidth, currentTop + currentHeight);
                    g.DrawLine(lightBluePen, currentLeft + cellWidth, currentTop, currentLeft + cellWidth, currentTop + currentHeight);

                    Image icon;
                    // Between 21:00 and 06:00, and with Pty "0", the icon name gets an "_N" suffix
                    // to pick the night icon. Any other Pty keeps the plain icon.
                    if ((hour < 6 || hour >= 21) && d.Pty.Equals("0"))
                    {
                        icon = mainForm.GetWeatherIcon(WeatherCache.GetDFSWfCode(d.Sky, d.Pty) + "_N");
                    }
                    else
                    {
                        icon = mainForm.GetWeatherIcon(WeatherCache.GetDFSWfCode(d.Sky, d.Pty));
                    }
                    // The icon is centred across the column with its top one pixel below the row's
                    // top. The description is centred in the space left under it.
                    g.DrawImage(icon, currentLeft + (cellWidth - icon.Width) / 2, currentTop + 1);
                    label = d.WfKor;
                    adrSize = g.MeasureString(label, defaultSmallFont);
                    g.DrawString(label, defaultSmallFont, nearWhiteBrush, currentLeft + (cellWidth - adrSize.Width) / 2, currentTop + icon.Height + (currentHeight - icon.Height - adrSize.Height) / 2);
                    currentTop += currentHeight;

                    currentHeight = (int)((double)unit * .75);
                    g.DrawLine(lightBluePen, currentLeft, currentTop, currentLeft, currentTop + currentHeight);
                    g.DrawLine(lightBluePen, currentLeft, currentTop + currentHeight, currentLeft + cellWidth, currentTop + currentHeight);
                    g.DrawLine(lightBluePen, currentLeft + cellWidth, currentTop, currentLeft + cellWidth, currentTop + currentHeight);

                    label = d.Pop + "%";
                    adrSize = g.MeasureString(label, defaultSmallFont);
                    g.DrawString(label, defaultSmallFont, nearWhiteBrush, currentLeft + (cellWidth - adrSize.Width) / 2, currentTop + (currentHeight - adrSize.Height) / 2);
                    currentTop += currentHeight;

                    currentHeight = (int)((double)unit * .75);
                    // Only the column that opens the next span draws the rain cell, stretched
                    // across the span's columns. The other columns of the span draw nothing in
                    // this row, so their cells merge. The tempIndex < 2 check keeps the index
                    // inside the two-slot arrays.
                    if (tempIndex < 2 && i == rainTermBeginIndexes[tempIndex] &&
                        rainTermBeginIndexes[tempIndex] != -1)
                    {
                        g.DrawLine(lightBluePen, currentLeft, currentTop, currentLeft, currentTop + currentHeight);
                        // Span width in pixels is cellWidth times the number of columns covered.
                        // Example: a span from 5 to 7 with cellWidth 98 is 196 pixels wide.
                        g.DrawLine(lightBluePen, currentLeft, currentTop + currentHeight, currentLeft + cellWidth * (rainTermEndIndexes[tempIndex] - rainTermBeginIndexes[tempIndex]), currentTop + currentHeight);
                        g.DrawLine(lightBluePen, currentLeft + cellWidth * (rainTermEndIndexes[tempIndex] - rainTermBeginIndexes[tempIndex]), currentTop, currentLeft + cellWidth * (rainTermEndIndexes[tempIndex] - rainTermBeginIndexes[tempIndex]), currentTop + currentHeight);

                        // The merged cell shows the values of the entry in the span's first
                        // column.
                        label = WeatherUtils.MakeR12Kor(d.R12);
                        adrSize = g.MeasureString(label, defaultSmallFont);
                        g.DrawString(label, defaultSmallFont, nearWhiteBrush, currentLeft + (cellWidth * (rainTermEndIndexes[tempIndex] - rainTermBeginIndexes[tempIndex]) - adrSize.Width) / 2, currentTop + (currentHeight - adrSize.Height) / 2);

                        if (hasSnow)
                        {
                            // 적설량 칸은 강수량 칸 바로 아래 줄
                            int snowTop = currentTop + currentHeight;
                            g.DrawLine(lightBluePen, currentLeft, snowTop, currentLeft, snowTop + currentHeight);
                            g.DrawLine(lightBluePen, currentLeft, snowTop + currentHeight, currentLeft + cellWidth * (rainTermEndIndexes[tempIndex] - rainTermBeginIndexes[tempIndex]), snowTop + currentHeight);
                            g.DrawLine(lightBluePen, currentLeft + cellWidth * (rainTermEndIndexes[tempIndex] - rainTermBeginIndexes[tempIndex]), snowTop, currentLeft + cellWidth * (rainTermEndIndexes[tempIndex] - rainTermBeginIndexes[tempIndex]), snowTop + currentHeight);

                            label = WeatherUtils.MakeS12Kor(d.S12);
                            adrSize = g.MeasureString(label, defaultSmallFont);
                            g.DrawString(label, defaultSmallFont, nearWhiteBrush, currentLeft + (cellWidth * (rainTermEndIndexes[tempIndex] - rainTermBeginIndexes[tempIndex]) - adrSize.Width) / 2, snowTop + (currentHeight - adrSize.Height) / 2);
                        }
                        tempIndex++;
                    }
                    // Skips the rain row, and the snow row when there is one, whether or not this
                    // column drew them, so the rows below line up with the label column.
                    currentTop += currentHeight;
                    if (hasSnow)
                        currentTop += currentHeight;

                    currentHeight = (int)((double)unit * .75);
                    g.DrawLine(lightBluePen, currentLeft, currentTop, currentLeft, currentTop + currentHeight);
                    g.DrawLine(lightBluePen, currentLeft, currentTop + currentHeight, currentLeft + cellWidth, currentTop + currentHeight);
                    g.DrawLine(lightBluePen, currentLeft + cellWidth, currentTop, currentLeft + cellWidth, currentTop + currentHeight);

                    // The temperature is rounded with Math.Round's default banker's rounding. For
                    // example, 2.5 gives 2, 3.5 gives 4 and 2.4 gives 2.
                    label = System.Math.Round(StringUtils.ParseDouble(d.Temp)) + "℃";
                    adrSize = g.MeasureString(label, defaultSmallFont);
                    g.DrawString(label, defaultSmallFont, nearWhiteBrush, currentLeft + (cellWidth - adrSize.Width) / 2, currentTop + (currentHeight - adrSize.Height) / 2);
                    currentTop += currentHeight;

                    currentHeight = (int)((double)unit * .75);
                    g.DrawLine(lightBluePen, currentLeft, currentTop, currentLeft, currentTop + currentHeight);
                    g.DrawLine(lightBluePen, currentLeft, currentTop + currentHeight, currentLeft + cellWidth, currentTop + currentHeight);
                    g.DrawLine(lightBluePen, currentLeft + cellWidth, currentTop, currentLeft + cellWidth, currentTop + currentHeight);

                    label = d.WdKor;
                    adrSize = g.MeasureString(label, defaultSmallFont);
                    g.DrawString(label, defaultSmallFont, nearWhiteBrush, currentLeft + (cellWidth - adrSize.Width) / 2, currentTop + (currentHeight - adrSize.Height) / 2);
                    currentTop += currentHeight;

                    currentHeight = (int)((double)unit * .75);
                    g.DrawLine(lightBluePen, currentLeft, currentTop, currentLeft, currentTop + currentHeight);
                    g.DrawLine(lightBluePen, currentLeft, currentTop + currentHeight, currentLeft + cellWidth, currentTop + currentHeight);
                    g.DrawLine(lightBluePen, currentLeft + cellWidth, currentTop, currentLeft + cellWidth, currentTop + currentHeight);

                    label = d.Ws + "m/s";
                    adrSize = g.MeasureString(label, defaultSmallFont);
                    g.DrawString(label, defaultSmallFont, nearWhiteBrush, currentLeft + (cellWidth - adrSize.Width) / 2, currentTop + (currentHeight - adrSize.Height) / 2);
                    currentTop += currentHeight;

                    currentHeight = (int)((double)unit * .75);
                    g.DrawLine(lightBluePen, currentLeft, currentTop, currentLeft, currentTop + currentHeight);
                    g.DrawLine(lightBluePen, currentLeft, currentTop + currentHeight, currentLeft + cellWidth, currentTop + currentHeight);
                    g.DrawLine(lightBluePen, currentLeft + cellWidth, currentTop, currentLeft + cellWidth, currentTop + currentHeight);

                    label = d.Reh + "%";
                    adrSize = g.MeasureString(label, defaultSmallFont);
                    g.DrawString(label, defaultSmallFont, nearWhiteBrush, currentLeft + (cellWidth - adrSize.Width) / 2, currentTop + (currentHeight - adrSize.Height) / 2);
                    currentTop += currentHeight;

                    // Moves to the next column. Later columns start where this one ends, and the
                    // columns share their border lines.
                    currentLeft += cellWidth;
                }
            }   
        }
    }
}
