/*
 * Shows one of two scrollable views, chosen by the type field and switched by two tab buttons that
 * split the bottom bar. The content is rendered once into the off-screen paintBuffer bitmap, and
 * DrawScrollArea copies only the panel-sized window scrollBounds from it to the screen. The
 * refreshed flag decides whether Draw re-renders the buffer or only re-copies the window.
 * CalculateBounds must run before CalculateBufferBounds, which sizes the buffer from the text and
 * image in mainForm.WeatherCache.Warn, and that must run before Draw. Left-button drags shift
 * scrollBounds.Y inside the buffer, clamped to its ends.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using DalsaLia;
using DalsaLia.Utils;
using TelsaVo.Native;
using Microsoft.WindowsMobile.Samples.Location;

namespace TelsaVo.UI
{
	class WarningPanel:Panel
	{
		WeatherForm mainForm;

		Font defaultFont = new Font(FontFamily.GenericSerif, 10, FontStyle.Regular);
		Font defaultContentFont = new Font(FontFamily.GenericSerif, 9, FontStyle.Regular);

		Image labelTmFc, labelTmEf,labelArea, labelInfo;
		Image subButtonOverBg, subButtonBg;

		Rectangle subButtonBounds;
		Rectangle tmEfBounds;
		Rectangle contentBounds;

		/// <summary>
		/// True means Draw must re-render all content into paintBuffer before copying; Draw sets it
		/// back to false once it has done so.
		/// </summary>
		bool refreshed = false;
		public bool Refreshed
		{
			get { return refreshed; }
			set { refreshed = value; }
		}

		WarningType type;

		Point mouseDownPoint = new Point();
		Point mouseUpPoint = new Point();

		/// <summary>
		/// Full size of the rendered content; its height is what the mouse handlers scroll through.
		/// </summary>
		Rectangle bufferBounds;
		Image paintBuffer;
		/// <summary>
		/// Panel-sized source rectangle into paintBuffer; its Y is the scroll offset and its size
		/// is the panel's size.
		/// </summary>
		Rectangle scrollBounds;

		ImageButton warnTabButton;
		ImageButton infoTabButton;

		/// <summary>
		/// scrollTop is the pixel offset into the buffer, kept between 0 and bufferBounds.Height -
		/// Bounds.Height; scrollAmount is the last drag step.
		/// </summary>
		int scrollTop, scrollAmount;
		/// <summary>
		/// Set after a scroll step is clamped at the top or bottom, so further clamped steps skip
		/// the redraw while the view is pinned there.
		/// </summary>
		bool edge = false;

		public WarningPanel(WeatherForm owner, Rectangle bounds)
		{
			this.mainForm = owner;
			labelTmFc = ImageFactory.GetImage(mainForm.ScaleWidth, "wp_label_tmfc.png");
			labelTmEf = ImageFactory.GetImage(mainForm.ScaleWidth, "wp_label_tmef.png");
			labelArea = ImageFactory.GetImage(mainForm.ScaleWidth, "wp_label_area.png");
			labelInfo = ImageFactory.GetImage(mainForm.ScaleWidth, "wp_label_info.png");
			subButtonOverBg = ImageFactory.GetImage(mainForm.ScaleWidth, "wp_subbtn_over.png");
			subButtonBg = ImageFactory.GetImage(mainForm.ScaleWidth, "wp_subbtn.png");

			// Bounds must be set before CalculateBounds, which splits this.Height into the header,
			// content and bottom bars.
			this.Bounds = bounds;

			// Called before CalculateBufferBounds, which reads mainForm.WeatherCache.Warn to size
			// the buffer.
			mainForm.FetchAndLoadForWarning();

			// The label images above and contentBounds from CalculateBounds are both needed by
			// CalculateBufferBounds, so this order is required.
			CalculateBounds();
			CalculateBufferBounds(this.CreateGraphics());

			warnTabButton = new ImageButton();
			warnTabButton.Parent = this;
			// Both tab buttons are half the bottom bar wide, so the two of them fill it side by
			// side.
			warnTabButton.Bounds = new Rectangle(subButtonBounds.X, subButtonBounds.Y, subButtonBounds.Width/2, subButtonBounds.Height);
			warnTabButton.ForeColor = Color.FromArgb(232, 232, 232);
			warnTabButton.BackColor = Color.FromArgb(232, 232, 232);
			warnTabButton.BackgroundImage = ImageFactory.GetImage(mainForm.ScaleWidth, "wp_subbtn.png");
			warnTabButton.PressedImage = ImageFactory.GetImage(mainForm.ScaleWidth, "wp_subbtn_over.png");
			warnTabButton.Font = new Font(FontFamily.GenericSerif, 8, FontStyle.Bold);
			warnTabButton.Text = "기상특보";
			// The checked tab follows whatever value type holds at construction; InitStatus and
			// tabButton_Click set the checked states again later.
			if(type == WarningType.MET)
				warnTabButton.ButtonStatus = ImageButtonStatus.CHECKED;
			else
				warnTabButton.ButtonStatus = ImageButtonStatus.NORMAL;
			warnTabButton.Name = "warnTabButton";
			warnTabButton.Click += new EventHandler(tabButton_Click);

			infoTabButton = new ImageButton();
			infoTabButton.Parent = this;
			infoTabButton.Bounds = new Rectangle(subButtonBounds.Width/2, subButtonBounds.Y, subButtonBounds.Width/2, subButtonBounds.Height);
			infoTabButton.ForeColor = Color.FromArgb(232, 232, 232);
			infoTabButton.BackColor = Color.FromArgb(232, 232, 232);
			infoTabButton.BackgroundImage = ImageFactory.GetImage(mainForm.ScaleWidth, "wp_subbtn.png");
			infoTabButton.PressedImage = ImageFactory.GetImage(mainForm.ScaleWidth, "wp_subbtn_over.png");
			infoTabButton.ButtonStatus = ImageButtonStatus.NORMAL;
			infoTabButton.Font = new Font(FontFamily.GenericSerif, 8, FontStyle.Bold);
			infoTabButton.Text = "기상정보";
			if(type == WarningType.INFO)
				infoTabButton.ButtonStatus = ImageButtonStatus.CHECKED;
			else
				infoTabButton.ButtonStatus = ImageButtonStatus.NORMAL;
			infoTabButton.Name = "infoTabButton";
			infoTabButton.Click += new EventHandler(tabButton_Click);			
		}

		/// <summary>
		/// Resets the panel to the MET view scrolled to the top; the buffer is re-rendered only
		/// when the view type changed or a refresh is already pending.
		/// </summary>
		public void InitStatus()
		{
			if(type != WarningType.MET)
			{
				type = WarningType.MET;
				this.refreshed = true;
			}
				
			mainForm.ChangeNavigationLabel(NavigationLabelName.WARNING);

			scrollTop = 0;
			scrollBounds.Y = scrollTop;

			// Re-rendering also re-sizes the buffer, because the content height differs between
			// the MET and INFO views.
			if(this.refreshed)
			{
				using(Graphics gx = this.CreateGraphics())
				{
					CalculateBufferBounds(gx);
					Draw(gx);
				}
			}
			else
			{
				// Nothing changed, so the existing buffer is only copied again at the reset scroll
				// position.
				using(Graphics gx = this.CreateGraphics())
					DrawScrollArea(gx);
			}

			warnTabButton.ButtonStatus = ImageButtonStatus.CHECKED;
			warnTabButton.ForceRedraw();
			infoTabButton.ButtonStatus = ImageButtonStatus.NORMAL;
			infoTabButton.ForceRedraw();
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus (e);
			
		}

		/// <summary>
		/// Both tab buttons share this handler and are told apart by the Name given to each in the
		/// constructor; either choice resets the scroll and re-renders the buffer for the chosen
		/// view.
		/// </summary>
		private void tabButton_Click(object sender, EventArgs e)
		{
			ImageButton button = (ImageButton)sender;
			if(button.Name.Equals("warnTabButton"))
			{
				this.type = WarningType.MET;
				mainForm.ChangeNavigationLabel(NavigationLabelName.WARNING);
				this.refreshed = true;

				scrollTop = 0;
				scrollBounds.Y = scrollTop;

				Graphics gx = this.CreateGraphics();
				CalculateBufferBounds(gx);
				Draw(gx);
				gx.Dispose();

				warnTabButton.ButtonStatus = ImageButtonStatus.CHECKED;
				warnTabButton.ForceRedraw();
				infoTabButton.ButtonStatus = ImageButtonStatus.NORMAL;
				infoTabButton.ForceRedraw();
			}
			else if(button.Name.Equals("infoTabButton"))
			{
				this.type = WarningType.INFO;
				mainForm.ChangeNavigationLabel(NavigationLabelName.INFO);
				this.refreshed = true;

				scrollTop = 0;
				scrollBounds.Y = scrollTop;

				Graphics gx = this.CreateGraphics();
				CalculateBufferBounds(gx);
				Draw(gx);
				gx.Dispose();

				warnTabButton.ButtonStatus = ImageButtonStatus.NORMAL;
				warnTabButton.ForceRedraw();
				infoTabButton.ButtonStatus = ImageButtonStatus.CHECKED;
				infoTabButton.ForceRedraw();
			}
			
		}

        private void CalculateBounds()
        {
            // The bar height is 5/48 of the scaled width; for example, ScaleWidth 240 gives 25, so
            // a 270 px tall panel gets a 25 px header, a 25 px bottom bar and 220 px of content
            // starting at Y 25.
            int barHeight = (int)(mainForm.ScaleWidth / 48d * 5d);

            tmEfBounds = new Rectangle(0, 0, mainForm.ScaleWidth, barHeight);
            subButtonBounds = new Rectangle(0, this.Height - barHeight, mainForm.ScaleWidth, barHeight);
            contentBounds = new Rectangle(0, tmEfBounds.Y + tmEfBounds.Height, mainForm.ScaleWidth, this.Height - tmEfBounds.Height - subButtonBounds.Height);

			// Forces the first Draw to render into the buffer.
			refreshed = true;
        }

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left)
			{
				// When the content fits inside the panel there is nothing to scroll, so the press
				// is not recorded and base.OnMouseDown is not called.
				if(this.bufferBounds.Height <= Bounds.Height)
					return;
				mouseDownPoint.X = e.X;
				mouseDownPoint.Y = e.Y;
			}

			base.OnMouseDown (e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left)
			{
				if(this.bufferBounds.Height <= Bounds.Height)
					return;

				mouseUpPoint.X = e.X;
				mouseUpPoint.Y = e.Y;

				// mouseDownPoint is moved on each captured move, so this adds only the drag left
				// over since the last move; dragging upward gives a positive amount and reveals
				// lower content.
				scrollAmount = mouseDownPoint.Y - mouseUpPoint.Y;
				scrollTop = scrollTop + scrollAmount;

				// Clamps to the top of the buffer; for a 600 px buffer in a 270 px panel the
				// bottom clamp below stops scrollTop at 330.
				if(scrollTop < 0)
				{
					scrollTop = 0;
					scrollBounds.Y = scrollTop;
					if(!edge)
						using(Graphics g = this.CreateGraphics())
							DrawScrollArea(g);

					edge = true;
				}
				else if(scrollTop > (this.bufferBounds.Height - Bounds.Height))
				{
					scrollTop = this.bufferBounds.Height - Bounds.Height;
					scrollBounds.Y = scrollTop;
					if(!edge)
						using(Graphics g = this.CreateGraphics())
							DrawScrollArea(g);

					edge = true;
				}
				else
				{
					scrollBounds.Y = scrollTop;

					if(!edge)
						using(Graphics g = this.CreateGraphics())
							DrawScrollArea(g);

					edge = false;
				}
			}
			base.OnMouseUp (e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left)
			{
				if(this.bufferBounds.Height <= Bounds.Height)
					return;

				// Only drags that began with a press on this control are tracked.
				if(base.Capture)
				{
					mouseUpPoint.X = e.X;
					mouseUpPoint.Y = e.Y;

					// Example: pressing at Y 200 and moving to Y 180 gives 20, so scrollTop grows
					// by 20 and the view moves 20 px further down the content.
					scrollAmount = mouseDownPoint.Y - mouseUpPoint.Y;
					scrollTop = scrollTop + scrollAmount;

					if(scrollTop < 0)
					{
						scrollTop = 0;
						scrollBounds.Y = scrollTop;
						if(!edge)
							using(Graphics g = this.CreateGraphics())
								DrawScrollArea(g);
						edge = true;
					}
					else if(scrollTop > (this.bufferBounds.Height - Bounds.Height))
					{
						scrollTop = this.bufferBounds.Height - Bounds.Height;
						scrollBounds.Y = scrollTop;
						if(!edge)
							using(Graphics g = this.CreateGraphics())
								DrawScrollArea(g);
						edge = true;
					}
					else
					{
						scrollBounds.Y = scrollTop;

						if(!edge)
							using(Graphics g = this.CreateGraphics())
								DrawScrollArea(g);

						edge = false;
					}

					// The current point becomes the new reference, so each move applies only its
					// own step and steps don't add up twice.
					mouseDownPoint.X = e.X;
					mouseDownPoint.Y = e.Y;
				}
			}

			base.OnMouseMove (e);
		}

		private void CalculateBufferBounds(Graphics gx)
		{
			// The height of one glyph in the default font is used below as a unit of extra space.
			SizeF stringSize = gx.MeasureString("기", defaultFont);
			bufferBounds = new Rectangle(0,0,0,0);
			bufferBounds.Width = contentBounds.Width;
			// The window takes the panel's size; the callers reset its Y afterwards only through
			// later scroll steps.
			scrollBounds = Bounds;
			int height;

			if(type == WarningType.MET)
			{
				//내용 계산하기
				int tmSpace = (this.tmEfBounds.Height - this.labelTmFc.Height)/2;
				// Starts from the top of the content area, below the header bar, and adds each
				// block's height in the order Draw lays the blocks out.
				height = this.contentBounds.Y;

				height = height + tmSpace;

				height = height + this.labelTmEf.Height + tmSpace;

				//발효 시각(TM_EF) 계산
				DateTime d = StringUtils.ParseTmfc(mainForm.WeatherCache.Warn.MetTmEf);
				string sd = d.ToString("yyyy년 MM월 dd일 HH시 mm분");
				SizeF ss = gx.MeasureString(sd, defaultFont);

				height = height + this.labelArea.Height + tmSpace;

				//발표 지속 지역 계산
				StringBuilder sb = new StringBuilder();
				String[] lst = mainForm.WeatherCache.Warn.MetStr.Split('\n');
				float lineHeight = 0;
				for(int i = 0; i < lst.Length; i++)
				{
					SizeF lstd = gx.MeasureString(lst[i], this.defaultContentFont);

					// Each line takes its measured width divided by the usable width, truncated,
					// plus one rows; for example, a 500 px line in 200 px of space counts 2 + 1 =
					// 3 rows.
					lineHeight = lineHeight + lstd.Height * ((int)(lstd.Width / (contentBounds.Width - tmSpace * 2d)) + 1);
				}
				// The factor 1.5 matches the 1.5-times line advance that DrawContentString uses.
				lineHeight = (lineHeight * 1.5f);
				height = height + (int)lineHeight + tmSpace;

				//특보 이미지 계산
				try
				{
					// The image is scaled to the usable width with its aspect kept; for example,
					// 400x300 in 200 px adds 300 * 0.5 = 150. When the file can't be opened, no
					// image height is added.
					using(Bitmap warnImage = new Bitmap(mainForm.RepositaryPath + "\\Cache\\Warn\\warn.png"))
					{
						height = height + (int)(warnImage.Height * (double)((contentBounds.Width - tmSpace * 2d) / warnImage.Width));
					}
				}
				catch(Exception)
				{
				}

				//특보 정보 지역발표문
				height = height + (int)stringSize.Height * 6;

				// The buffer is never shorter than the panel, so the copied window always lies
				// inside the bitmap and the mouse handlers see nothing to scroll.
				if(height < scrollBounds.Height)
					height = scrollBounds.Height;

				this.bufferBounds.Height = height;
			}
			else if(this.type == WarningType.INFO)
			{
				//내용 계산하기
				int tmSpace = (this.tmEfBounds.Height - this.labelTmFc.Height)/2;
				height = this.contentBounds.Y;

				height = height + tmSpace;

				//특보 정보 지역발표문
				StringBuilder sb = new StringBuilder();
				// A missing or empty info text is replaced in the shared cache itself, so the INFO
				// branch of Draw, which splits this string, gets the same fallback text.
				if(mainForm.WeatherCache.Warn.InfStr == null || mainForm.WeatherCache.Warn.InfStr.Equals(""))
					mainForm.WeatherCache.Warn.InfStr = "기상상황 및 정보가 존재하지 않습니다.";
				String[] lst = mainForm.WeatherCache.Warn.InfStr.Split('\n');
				float lineHeight = 0;
				for(int i = 0; i < lst.Length; i++)
				{
					SizeF lstd = gx.MeasureString(lst[i], this.defaultContentFont);

					lineHeight = lineHeight + lstd.Height * ((int)(lstd.Width / (contentBounds.Width - tmSpace * 2d)) + 1);

				}
				lineHeight = (lineHeight * 1.5f);
				height = height + (int)lineHeight + (int)stringSize.Height * 6;

				if(height < scrollBounds.Height)
					height = scrollBounds.Height;

				this.bufferBounds.Height = height;
			}

			// The previous bitmap is disposed before it is replaced, so resizing does not keep the
			// old bitmap's memory.
			if(paintBuffer != null)
			{
				paintBuffer.Dispose();
				paintBuffer = null;
			}
			paintBuffer = new Bitmap(bufferBounds.Width, bufferBounds.Height);
		}

        protected override void OnPaint(PaintEventArgs e)
        {
			base.OnPaint(e);
            Draw(e.Graphics);
        }

        void Draw(Graphics g)
        {
			// Before CalculateBufferBounds has created the buffer, there is nothing to paint.
			if(paintBuffer == null)	return;

			// A full render rebuilds the whole buffer at its unscrolled layout; the scroll offset
			// only takes effect when DrawScrollArea copies the window.
			if(this.refreshed)
			{
				SizeF tmSpaceSize = g.MeasureString("기", defaultFont);

				Graphics gx = System.Drawing.Graphics.FromImage(this.paintBuffer);
				gx.Clear(base.BackColor);

				if(this.type == WarningType.MET)
				{
					//제목 그리기
					Pen contDrawPen = new Pen(Color.Black);
					SolidBrush br = new SolidBrush(Color.White);
					// Two black lines mark the top and bottom edges of the header bar.
					gx.DrawLine(contDrawPen, tmEfBounds.X, tmEfBounds.Y, tmEfBounds.Width - 1, tmEfBounds.Y);
					gx.DrawLine(contDrawPen, tmEfBounds.X, tmEfBounds.Y + tmEfBounds.Height - 1, tmEfBounds.Width, tmEfBounds.Y + tmEfBounds.Height - 1);

					// Centers the label vertically in the header; for example, a 25 px bar with a
					// 15 px label gives 5.
					int tmSpace = (this.tmEfBounds.Height - this.labelTmFc.Height)/2;
					gx.DrawImage(this.labelTmFc, tmSpace, tmSpace);
					DateTime d = StringUtils.ParseTmfc(mainForm.WeatherCache.Warn.MetTmFc);
					string sd = d.ToString("yyyy년 MM월 dd일 HH시 mm분");
					gx.DrawString(sd, defaultFont, br, tmSpace + this.labelTmFc.Width + tmSpace, tmSpace);

					//내용 그리기
					tmSpace = (int)tmSpaceSize.Height/2;
					// From here tmSpace is reused as half a glyph height, the margin around every
					// content block.
					int nextTop = contentBounds.Y + tmSpace;
					int nextLeft = tmSpace;

					//특보이미지 그리기
					try
					{
						using(Bitmap warnImage = new Bitmap(mainForm.RepositaryPath + "\\Cache\\Warn\\warn.png"))
						{
							int drawWidth = contentBounds.Width - tmSpace * 2;
							// The height is scaled by the same ratio as the width, so the image
							// keeps its proportions across the usable width.
							int drawHeight = (int)(warnImage.Height * (double)((contentBounds.Width - tmSpace * 2d) / warnImage.Width));
							gx.DrawImage (warnImage, new Rectangle(nextLeft, nextTop, drawWidth, drawHeight), new Rectangle(0, 0, warnImage.Width, warnImage.Height), GraphicsUnit.Pixel);
							nextTop = nextTop + drawHeight + tmSpace;
						}
					}
					catch(Exception ne)
					{
						// An unreadable image is only logged, and the following blocks move up
						// into its place.
						Console.Error.WriteLine(ne.Message);
					}
						
					gx.DrawImage(this.labelTmEf, nextLeft, nextTop);
					nextTop = nextTop + this.labelTmEf.Height + tmSpace;

					DateTime d1 = StringUtils.ParseTmfc(mainForm.WeatherCache.Warn.MetTmEf);
					string sd1 = d1.ToString("yyyy년 MM월 dd일 HH시 mm분");
					SizeF s1 = gx.MeasureString(sd1, defaultFont);
					gx.DrawString(sd1, defaultFont, br, nextLeft, nextTop);
					nextTop = nextTop + (int)s1.Height + tmSpace;

					gx.DrawImage(this.labelArea, nextLeft, nextTop);
					nextTop = nextTop + this.labelArea.Height + tmSpace;
					
					// The returned height is used to advance nextTop past the wrapped text.
					float height = DrawContentString(gx, defaultContentFont, br, mainForm.WeatherCache.Warn.MetStr, new Rectangle(nextLeft, nextTop, contentBounds.Width - tmSpace * 2, 0));
					nextTop = nextTop + (int)height + tmSpace;

					contDrawPen.Dispose();
					br.Dispose();
				}
				else if(this.type == WarningType.INFO)
				{
					//제목 그리기
					Pen contDrawPen = new Pen(Color.Black);
					SolidBrush br = new SolidBrush(Color.White);
					gx.DrawLine(contDrawPen, tmEfBounds.X, tmEfBounds.Y, tmEfBounds.Width - 1, tmEfBounds.Y);
					gx.DrawLine(contDrawPen, tmEfBounds.X, tmEfBounds.Y + tmEfBounds.Height - 1, tmEfBounds.Width, tmEfBounds.Y + tmEfBounds.Height - 1);

					int tmSpace = (this.tmEfBounds.Height - this.labelTmFc.Height)/2;
					gx.DrawImage(this.labelTmFc, tmSpace, tmSpace);
					DateTime d = StringUtils.ParseTmfc(mainForm.WeatherCache.Warn.MetTmFc);
					string sd = d.ToString("yyyy년 MM월 dd일 HH시 mm분");
					gx.DrawString(sd, defaultFont, br, tmSpace + this.labelTmFc.Width + tmSpace, tmSpace);

					//내용 그리기
					tmSpace = (int)tmSpaceSize.Height/2;
					int nextTop = contentBounds.Y + tmSpace;
					int nextLeft = tmSpace;
					gx.DrawImage(this.labelInfo, nextLeft, nextTop);
					nextTop = nextTop + this.labelInfo.Height + tmSpace;
					// The passed height is 0 because DrawContentString uses only the rectangle's
					// position and width.
					DrawContentString(gx, defaultContentFont, br, mainForm.WeatherCache.Warn.InfStr, new Rectangle(nextLeft, nextTop, contentBounds.Width - tmSpace * 2, 0));

					contDrawPen.Dispose();
					br.Dispose();
				}
				gx.Dispose();
				DrawScrollArea(g);

				// Later paints only copy the window until a tab change, InitStatus or
				// CalculateBounds sets refreshed again.
				refreshed = false;
			}
			else
			{
				DrawScrollArea(g);
			}
        }

		float DrawContentString(Graphics gx, Font f, Brush br, String content, Rectangle bounds)
		{
			String[] lst;
			// Each newline-separated line is wrapped on its own, and an empty line still advances
			// by one line height.
			lst = content.Split('\n');
			float dy = bounds.Y;
			float dx = bounds.X;
			float totalHeight = 0;
			SizeF s = gx.MeasureString("특", f);
			// One glyph's width is kept free, so the character that first overflows is still drawn
			// on its line within the bounds.
			float padding = s.Width;
			for(int i = 0; i < lst.Length; i++)
			{
				String txt = lst[i];
				int startPos = 0;
				string buffer = "";
				for(int j = 0; j < txt.Length; j++)
				{
					buffer = txt.Substring(startPos, j - startPos + 1);
					s = gx.MeasureString(buffer, defaultContentFont);
					// The text grows one character at a time; once it is wider than the limit, it
					// is drawn with the overflowing character and the next row starts after it.
					if(s.Width  > bounds.Width - padding)
					{
						gx.DrawString(buffer, f, br, dx, dy);
						dy = dy + s.Height * 1.5f;
						totalHeight = totalHeight + s.Height * 1.5f;
						startPos = j + 1;
						buffer = "";
					}
				}
				// Draws whatever is left of the line after the last wrap.
				gx.DrawString(buffer, f, br, dx, dy);
				dy = dy + s.Height * 1.5f;
				totalHeight = totalHeight + s.Height * 1.5f;
			}

			return totalHeight;
		}

		private void DrawScrollArea(Graphics gx)
		{
			// Copies the scrollBounds region of the buffer to the panel's top-left corner, so
			// scrollBounds.Y decides which part of the content is visible.
			gx.DrawImage(paintBuffer, 0, 0, this.scrollBounds, GraphicsUnit.Pixel);
		}

	}
}
