/*
 * Two child panels the size of this one lie on top of each other, and ShowView and
 * ShowFindLocation only swap their Visible flags. The list side is rebuilt from mainForm.Config
 * each time it is shown. So every delete, add or notify toggle writes through mainForm or its
 * Config and then calls ShowView. A search keeps its matches in results in the same order as
 * resultListBox, so the selected index picks the DfsPoint to add. The dong mapping file is read on
 * the first add and kept once a load succeeds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TelsaVo.UI
{
	/// <summary>
	/// 설정 탭. VIEW 는 관심지역 목록(삭제, 추가)과 특보 알림 설정을, FIND 는 동 이름 검색과 관심지역
	/// 추가를 보여준다. 두 모드는 각각 자식 패널 하나씩이고, 보이는 패널만 바뀐다.
	/// </summary>
	class ConfigPanel : Panel
	{
		/// <summary>
		/// The owner form supplies the scale width for images and layout, the SystemConfig holding
		/// favorites and the notify flag, the dong list and the application path.
		/// </summary>
		WeatherForm mainForm;

		Font defaultFont = new Font(FontFamily.GenericSerif, 9, FontStyle.Regular);
		Font titleFont = new Font(FontFamily.GenericSerif, 10, FontStyle.Bold);
		Font buttonFont = new Font(FontFamily.GenericSerif, 8, FontStyle.Bold);

		/// <summary>
		/// Loaded once in the constructor at mainForm.ScaleWidth and shared by every button that
		/// shows them.
		/// </summary>
		Image borderButtonBlueBackImage, borderButtonBlueOverImage;
		Image borderButtonGrayBackImage, borderButtonGrayOverImage;
		Image subButtonBg, subButtonOverBg;

		// 관심지역 보기 화면
		Panel viewPanel;
		/// <summary>
		/// Parallel to removeButtons: slot i shows favorite i, and the button of slot i is named
		/// with i + 1, which removeButton_Click turns back into the index.
		/// </summary>
		Label[] areaLabels;
		BorderImageButton[] removeButtons;
		BorderImageButton findButton;
		BorderImageButton notifyButton;

		// 지역 찾기 화면
		Panel findPanel;
		TextBox searchTextBox;
		BorderImageButton searchButton;
		ListBox resultListBox;
		ImageButton addButton;
		ImageButton cancelButton;

		// 검색 결과 (resultListBox 와 같은 순서)
		List<DfsPoint> results = new List<DfsPoint>();

		// 동 코드 -> 관측/주간예보 지점 매핑, 첫 추가 때 읽는다.
		DongMappingList mappingList;

		/// <summary>
		/// Bounds is set before the Create calls because every layout reads Width and Height, and
		/// the images load first because the buttons take them; ShowView comes last because it
		/// touches controls of both panels.
		/// </summary>
		public ConfigPanel(WeatherForm owner, Rectangle bounds)
		{
			this.mainForm = owner;
			this.Bounds = bounds;

			borderButtonBlueBackImage = ImageFactory.GetImage(mainForm.ScaleWidth, "border_btn_blue.png");
			borderButtonBlueOverImage = ImageFactory.GetImage(mainForm.ScaleWidth, "border_btn_blue_over.png");
			borderButtonGrayBackImage = ImageFactory.GetImage(mainForm.ScaleWidth, "border_btn_gray.png");
			borderButtonGrayOverImage = ImageFactory.GetImage(mainForm.ScaleWidth, "border_btn_gray_over.png");
			subButtonBg = ImageFactory.GetImage(mainForm.ScaleWidth, "wp_subbtn.png");
			subButtonOverBg = ImageFactory.GetImage(mainForm.ScaleWidth, "wp_subbtn_over.png");

			CreateViewPanel();
			CreateFindPanel();
			ShowView();
		}

		// 한 줄 높이: 가로 480 이면 50
		int RowUnit
		{
			// Truncated to int: a ScaleWidth of 240 gives 240 / 48 * 5 = 25, and margins of unit /
			// 5 give 5.
			get { return (int)(mainForm.ScaleWidth / 48d * 5d); }
		}

		private void CreateViewPanel()
		{
			int unit = RowUnit;
			int margin = unit / 5;
			int buttonWidth = unit * 2;

			viewPanel = CreateModePanel("viewPanel");

			CreateLabel(viewPanel, "관심지역", titleFont, new Rectangle(margin, margin, Width - margin * 2, unit));

			// 지역탭이 세 개이므로 관심지역도 세 줄
			areaLabels = new Label[3];
			removeButtons = new BorderImageButton[3];
			for(int i = 0; i < areaLabels.Length; i++)
			{
				// With unit 50 and margin 10 the three rows start at 60, 120 and 180, one margin
				// apart below the title row.
				int top = margin + unit + i * (unit + margin);
				areaLabels[i] = CreateLabel(viewPanel, "", defaultFont, new Rectangle(margin, top, Width - buttonWidth - margin * 3, unit));
				areaLabels[i].BackColor = Color.FromArgb(56, 76, 141);
				areaLabels[i].Name = "areaLabel" + (i + 1);

				removeButtons[i] = CreateBorderButton(viewPanel, "removeButton" + (i + 1), "삭제", borderButtonGrayBackImage, borderButtonGrayOverImage,
					new Rectangle(Width - buttonWidth - margin, top, buttonWidth, unit));
				removeButtons[i].Click += new EventHandler(removeButton_Click);
			}

			int nextTop = margin + unit + 3 * (unit + margin);
			findButton = CreateBorderButton(viewPanel, "findButton", "관심지역 추가", borderButtonBlueBackImage, borderButtonBlueOverImage,
				new Rectangle(margin, nextTop, Width - margin * 2, unit));
			findButton.Click += new EventHandler(findButton_Click);

			nextTop = nextTop + unit + margin * 3;
			// Starting one margin lower with height unit - margin puts the label's bottom edge
			// level with the notify button's, which spans nextTop to nextTop + unit.
			CreateLabel(viewPanel, "특보 알림", titleFont, new Rectangle(margin, nextTop + margin, Width - buttonWidth - margin * 3, unit - margin));
			notifyButton = CreateBorderButton(viewPanel, "notifyButton", "", borderButtonBlueBackImage, borderButtonBlueOverImage,
				new Rectangle(Width - buttonWidth - margin, nextTop, buttonWidth, unit));
			notifyButton.Click += new EventHandler(notifyButton_Click);
		}

		private void CreateFindPanel()
		{
			int unit = RowUnit;
			int margin = unit / 5;
			int buttonWidth = unit * 2;

			findPanel = CreateModePanel("findPanel");

			CreateLabel(findPanel, "동 이름으로 지역을 찾습니다.", titleFont, new Rectangle(margin, margin, Width - margin * 2, unit));

			searchTextBox = new TextBox();
			searchTextBox.Parent = findPanel;
			searchTextBox.Font = defaultFont;
			searchTextBox.Bounds = new Rectangle(margin, margin + unit, Width - buttonWidth - margin * 3, unit);
			searchTextBox.Name = "searchTextBox";

			searchButton = CreateBorderButton(findPanel, "searchButton", "검색", borderButtonBlueBackImage, borderButtonBlueOverImage,
				new Rectangle(Width - buttonWidth - margin, margin + unit, buttonWidth, unit));
			searchButton.Click += new EventHandler(searchButton_Click);

			// 아래쪽 버튼줄은 WarningPanel 의 탭버튼줄과 같은 높이
			int listTop = margin * 2 + unit * 2;
			resultListBox = new ListBox();
			resultListBox.Parent = findPanel;
			resultListBox.Font = defaultFont;
			resultListBox.BackColor = Color.White;
			resultListBox.ForeColor = Color.Black;
			// The list's height stops one margin above the bottom row of unit height, where the
			// add and cancel buttons sit.
			resultListBox.Bounds = new Rectangle(margin, listTop, Width - margin * 2, Height - unit - margin - listTop);
			resultListBox.Name = "resultListBox";

			addButton = CreateSubButton("addButton", "선택지역 추가", new Rectangle(0, Height - unit, Width / 2, unit));
			addButton.Click += new EventHandler(addButton_Click);
			cancelButton = CreateSubButton("cancelButton", "취소", new Rectangle(Width / 2, Height - unit, Width / 2, unit));
			cancelButton.Click += new EventHandler(cancelButton_Click);
		}

		private Panel CreateModePanel(string name)
		{
			Panel panel = new Panel();
			panel.Parent = this;
			// Both mode panels cover the whole ConfigPanel, so only their Visible flags decide
			// which one is seen.
			panel.Bounds = new Rectangle(0, 0, Width, Height);
			panel.BackColor = Color.FromArgb(40, 59, 121);
			panel.Name = name;
			return panel;
		}

		private Label CreateLabel(Panel parent, string text, Font font, Rectangle bounds)
		{
			Label label = new Label();
			label.Parent = parent;
			label.Bounds = bounds;
			label.ForeColor = Color.White;
			label.Font = font;
			label.Text = text;
			return label;
		}

		private BorderImageButton CreateBorderButton(Panel parent, string name, string text, Image image, Image overImage, Rectangle bounds)
		{
			BorderImageButton button = new BorderImageButton();
			button.Parent = parent;
			button.Bounds = bounds;
			button.BorderColor = Color.FromArgb(24, 41, 102);
			button.ForeColor = Color.White;
			button.BackgroundImage = image;
			button.PressedImage = overImage;
			button.Font = new Font(FontFamily.GenericSerif, 8, FontStyle.Regular);
			button.Text = text;
			button.Name = name;
			return button;
		}

		private ImageButton CreateSubButton(string name, string text, Rectangle bounds)
		{
			ImageButton button = new ImageButton();
			button.Parent = findPanel;
			button.Bounds = bounds;
			button.ForeColor = Color.FromArgb(232, 232, 232);
			button.BackColor = Color.FromArgb(232, 232, 232);
			button.BackgroundImage = subButtonBg;
			button.PressedImage = subButtonOverBg;
			button.Font = buttonFont;
			button.Text = text;
			button.Name = name;
			return button;
		}

		/// <summary>
		/// 설정 탭을 누를 때마다 WeatherForm 이 부르므로 언제나 VIEW 로 돌아온다. GotoAddLocation 은 이 뒤에
		/// ShowFindLocation 을 부른다.
		/// </summary>
		public new void Show()
		{
			ShowView();
			base.Show();
		}

		/// <summary>
		/// 관심지역 목록과 특보 알림 설정을 SystemConfig 에서 다시 읽어 보여준다.
		/// </summary>
		public void ShowView()
		{
			List<AreaCode> favorites = mainForm.Config.FavoriteList;
			for(int i = 0; i < areaLabels.Length; i++)
			{
				// Rows past the favorite count are blanked and lose their delete button, so a
				// delete click only ever names an existing favorite.
				areaLabels[i].Text = (i < favorites.Count) ? " " + favorites[i].Address : "";
				removeButtons[i].Visible = (i < favorites.Count);
			}
			bool notify = (mainForm.Config.WarningNotify == NotifyFlag.ON);
			notifyButton.Text = notify ? "ON" : "OFF";
			// CHECKED marks ON; Invalidate follows the status change so the button repaints in its
			// new state.
			notifyButton.ButtonStatus = notify ? ImageButtonStatus.CHECKED : ImageButtonStatus.NORMAL;
			notifyButton.Invalidate();

			findPanel.Visible = false;
			viewPanel.Visible = true;
		}

		/// <summary>
		/// 지역 찾기 화면. 지난 검색어와 결과는 비운다.
		/// </summary>
		public void ShowFindLocation()
		{
			// results and the list box are cleared together so their indexes keep matching.
			searchTextBox.Text = "";
			results.Clear();
			resultListBox.Items.Clear();

			viewPanel.Visible = false;
			findPanel.Visible = true;
			searchTextBox.Focus();
		}

		private void removeButton_Click(object sender, EventArgs e)
		{
			// 이름 끝 숫자("removeButton1" ~ "removeButton3")가 관심지역 순번
			Control button = (Control)sender;
			// Only the last character is read: "removeButton2" gives 2, which is index 1. This
			// holds for at most nine buttons.
			int index = int.Parse(button.Name.Substring(button.Name.Length - 1)) - 1;
			mainForm.RemoveFavorite(index);
			mainForm.LocationUpdated();
			ShowView();
		}

		private void findButton_Click(object sender, EventArgs e)
		{
			ShowFindLocation();
		}

		private void notifyButton_Click(object sender, EventArgs e)
		{
			if(mainForm.Config.WarningNotify == NotifyFlag.ON)
				mainForm.Config.WarningNotify = NotifyFlag.OFF;
			else
				mainForm.Config.WarningNotify = NotifyFlag.ON;
			// The flag is saved at once; ShowView then updates the button's text and checked
			// state.
			mainForm.Config.SaveConfig();
			ShowView();
		}

		private void searchButton_Click(object sender, EventArgs e)
		{
			string word = searchTextBox.Text.Trim();
			if(word.Length == 0)
			{
				ShowMessage("검색어를 입력하세요.");
				return;
			}

			List<DfsPoint> found = new List<DfsPoint>();
			foreach(DfsPoint point in mainForm.GetDongnaeList().Points)
			{
				// Substring match anywhere in the dong name, using string.IndexOf(string), which
				// compares by the current culture.
				if(point.Dong.IndexOf(word) >= 0)
					found.Add(point);
			}
			// 결과가 없으면 지난 결과를 그대로 둔다.
			if(found.Count == 0)
			{
				ShowMessage("검색 결과가 없습니다.");
				return;
			}

			// Only a search with matches replaces results; the list is refilled in the same order,
			// inside BeginUpdate/EndUpdate so it repaints once.
			results = found;
			resultListBox.BeginUpdate();
			resultListBox.Items.Clear();
			foreach(DfsPoint point in results)
				resultListBox.Items.Add(GetAddress(point));
			resultListBox.EndUpdate();
		}

		private void addButton_Click(object sender, EventArgs e)
		{
			if(resultListBox.SelectedIndex < 0)
				return;
			AddLocation(results[resultListBox.SelectedIndex]);
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			ShowView();
		}

		/// <summary>
		/// 관심지역으로 추가하고 저장한 뒤 VIEW 로 돌아간다. 네 번째 지역이거나 매핑이 없으면 알리기만 한다.
		/// </summary>
		private void AddLocation(DfsPoint point)
		{
			// The limit of three matches the three rows of the list view; a fourth area is refused
			// before the mapping file is read.
			if(mainForm.Config.FavoriteList.Count >= 3)
			{
				ShowMessage("관심지역은 최대 3개까지 등록할 수 있습니다.");
				return;
			}

			// Looked up by the dong code; without a mapping nothing is added or saved, because the
			// area needs both station codes below.
			DongMapping mapping = GetMappingList().SearchMapping(point.Code);
			if(mapping == null)
			{
				ShowMessage("지역 매핑정보가 없습니다.");
				return;
			}

			AreaCode area = new AreaCode();
			area.X = point.X;
			area.Y = point.Y;
			area.Code = point.Code;
			area.Sido = point.Sido;
			area.Gugun = point.Gugun;
			area.Dong = point.Dong;
			area.Address = GetAddress(point);
			area.StnId = mapping.NowStn;
			area.WeekForecastCode = mapping.WeeklyStn;

			// The list is saved before the form is told the locations changed, and then the view
			// shows the new row.
			mainForm.Config.FavoriteList.Add(area);
			mainForm.Config.SaveConfig();
			mainForm.LocationUpdated();
			ShowView();
		}

		private DongMappingList GetMappingList()
		{
			// mappingList is set only after Load returns. A failed load leaves it null, the
			// exception reaches the caller with the cursor restored by finally, and the next add
			// tries again.
			if(mappingList == null)
			{
				try
				{
					// 대기 커서
					Cursor.Current = Cursors.WaitCursor;
					// 매핑정보 로딩
					DongMappingList list = new DongMappingList();
					list.Load(mainForm.ApplicationPath + @"\dong_mapping.xml");
					mappingList = list;
				}
				finally
				{
					// 기본 커서
					Cursor.Current = Cursors.Default;
				}
			}
			return mappingList;
		}

		private string GetAddress(DfsPoint point)
		{
			// Sido, gugun and dong joined by single spaces; used both for the result list and as
			// the saved AreaCode.Address.
			return point.Sido + " " + point.Gugun + " " + point.Dong;
		}

		private void ShowMessage(string text)
		{
			MessageBox.Show(text, "기상청 날씨정보", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
		}
	}
}
