/*
 * Builds a desktop lookup for casing and tubing dimensions from an in-memory table of rows, plus a
 * calculator for pipe sizes that are not in the table. The product, size and weight drop-downs
 * narrow the table down to one row in that order, and that row feeds the five value cards, the
 * highlighted grid row and the Copy Result text. A shared updating flag stops the drop-down
 * handlers from running while lists are refilled in code. Every display path formats lengths
 * through one unit helper, so switching between inches and millimetres only needs a re-render.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace PipeSizeLookupDesktop
{
    /// <summary>
    /// The whole window is this one class, which holds the data, the control references and the
    /// render logic.
    /// </summary>
    internal sealed class PipeSizeForm : Form
    {
        /// <summary>
        /// Filled once by LoadData before any control exists, and never changed afterwards, so
        /// every render reads the same rows in the order they were added.
        /// </summary>
        private readonly List<PipeRow> rows = new List<PipeRow>();
        /// <summary>
        /// These fields are assigned inside BuildUi, so any method that reads them must run after
        /// BuildUi.
        /// </summary>
        private ComboBox productCombo;
        private ComboBox sizeCombo;
        private ComboBox weightCombo;
        private RadioButton inchesRadio;
        private RadioButton mmRadio;
        private Label odValue;
        private Label idValue;
        private Label driftValue;
        private Label wallValue;
        private Label weightValue;
        private TextBox searchBox;
        private DataGridView resultsGrid;
        private TextBox customOdBox;
        private TextBox customWallBox;
        private TextBox customWeightBox;
        private Label customResult;
        /// <summary>
        /// True while code refills or reselects the drop-downs; each SelectedIndexChanged handler
        /// returns at once when it is set, so programmatic changes do not start a second
        /// populate-and-render pass.
        /// </summary>
        private bool updating;

        /// <summary>
        /// Reports false until mmRadio exists, so anything formatted during construction comes out
        /// in inches.
        /// </summary>
        private bool UseMetric
        {
            get { return mmRadio != null && mmRadio.Checked; }
        }

        /// <summary>
        /// LoadData has to run before BuildUi, and BuildUi before the selections below, because
        /// those selections need both the rows and the combo boxes. Setting the product with
        /// updating false runs the product handler, which fills the sizes and weights; the size and
        /// weight assignments then run their own handlers in turn. The final RenderAll draws once
        /// more after the custom OD and wall boxes have been given their starting values.
        /// </summary>
        public PipeSizeForm()
        {
            Text = "API Casing & Tubing Size Calculator";
            StartPosition = FormStartPosition.CenterScreen;
            MinimumSize = new Size(900, 650);
            Size = new Size(980, 720);
            BackColor = Color.FromArgb(245, 246, 244);
            LoadData();
            BuildUi();
            productCombo.SelectedItem = "Casing";
            sizeCombo.SelectedItem = "10-3/4 in";
            SelectWeight(60.7);
            customOdBox.Text = "15";
            customWallBox.Text = "0.25";
            RenderAll();
        }

        /// <summary>
        /// Lays out a four-row page: a header of 88 px, a filter card of 210 px, a lower area that
        /// takes the remaining height, and a note row of 44 px. Event handlers are attached as
        /// controls are created, and the controls that later renders read are stored in fields.
        /// </summary>
        private void BuildUi()
        {
            Font = new Font("Segoe UI", 9.0F, FontStyle.Regular);

            TableLayoutPanel page = new TableLayoutPanel();
            page.Dock = DockStyle.Fill;
            page.ColumnCount = 1;
            page.RowCount = 4;
            page.Padding = new Padding(18, 14, 18, 12);
            page.BackColor = Color.FromArgb(245, 246, 244);
            page.RowStyles.Add(new RowStyle(SizeType.Absolute, 88));
            page.RowStyles.Add(new RowStyle(SizeType.Absolute, 210));
            page.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            page.RowStyles.Add(new RowStyle(SizeType.Absolute, 44));
            Controls.Add(page);

            TableLayoutPanel header = new TableLayoutPanel();
            header.Dock = DockStyle.Fill;
            header.ColumnCount = 3;
            header.RowCount = 1;
            header.Margin = new Padding(0, 0, 0, 8);
            header.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 370));
            header.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            header.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 116));
            page.Controls.Add(header, 0, 0);

            PictureBox logo = new PictureBox();
            logo.Image = LoadLogoImage();
            logo.SizeMode = PictureBoxSizeMode.Zoom;
            logo.BackColor = Color.White;
            logo.Dock = DockStyle.Fill;
            logo.Margin = new Padding(0, 0, 12, 0);
            logo.Cursor = Cursors.Hand;
            // Passes a web address to Process.Start; the empty catch swallows any exception, so a
            // failed open never shows an error.
            logo.Click += delegate
            {
                try
                {
                    System.Diagnostics.Process.Start("https://teltetotech.com/");
                }
                catch
                {
                }
            };
            header.Controls.Add(logo, 0, 0);

            TableLayoutPanel titleBlock = new TableLayoutPanel();
            titleBlock.Dock = DockStyle.Fill;
            titleBlock.RowCount = 2;
            titleBlock.ColumnCount = 1;
            titleBlock.RowStyles.Add(new RowStyle(SizeType.Absolute, 24));
            titleBlock.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            titleBlock.Margin = new Padding(0, 4, 0, 0);
            Label kicker = new Label();
            kicker.Text = "OILFIELD TUBULARS";
            kicker.AutoSize = true;
            kicker.Font = new Font("Segoe UI", 8.0F, FontStyle.Bold);
            kicker.ForeColor = Color.FromArgb(10, 96, 98);
            kicker.Margin = new Padding(0, 1, 0, 0);
            titleBlock.Controls.Add(kicker, 0, 0);
            Label title = new Label();
            title.Text = "Pipe Size Lookup";
            title.AutoSize = true;
            title.Font = new Font("Segoe UI", 18.0F, FontStyle.Bold);
            title.ForeColor = Color.FromArgb(32, 36, 38);
            title.Margin = new Padding(0, 0, 0, 0);
            titleBlock.Controls.Add(title, 0, 1);
            header.Controls.Add(titleBlock, 1, 0);

            TableLayoutPanel units = new TableLayoutPanel();
            units.Dock = DockStyle.Top;
            units.Height = 36;
            units.ColumnCount = 2;
            units.RowCount = 1;
            units.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            units.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            units.Margin = new Padding(8, 11, 0, 0);
            units.BackColor = Color.FromArgb(229, 235, 232);
            // Checked is set before the CheckedChanged handler is attached, so no render runs here
            // while the other controls are still missing.
            inchesRadio = new RadioButton();
            inchesRadio.Text = "in";
            inchesRadio.Checked = true;
            inchesRadio.Appearance = Appearance.Button;
            inchesRadio.TextAlign = ContentAlignment.MiddleCenter;
            inchesRadio.Dock = DockStyle.Fill;
            inchesRadio.FlatStyle = FlatStyle.Flat;
            inchesRadio.FlatAppearance.BorderSize = 0;
            inchesRadio.BackColor = Color.FromArgb(15, 139, 141);
            inchesRadio.ForeColor = Color.White;
            inchesRadio.Margin = new Padding(3);
            // A switch between units flips both radios, so this handler and the mm handler each
            // run once and RenderAll runs twice.
            inchesRadio.CheckedChanged += delegate
            {
                StyleUnitButtons();
                RenderAll();
            };
            mmRadio = new RadioButton();
            mmRadio.Text = "mm";
            mmRadio.Appearance = Appearance.Button;
            mmRadio.TextAlign = ContentAlignment.MiddleCenter;
            mmRadio.Dock = DockStyle.Fill;
            mmRadio.FlatStyle = FlatStyle.Flat;
            mmRadio.FlatAppearance.BorderSize = 0;
            mmRadio.BackColor = Color.Transparent;
            mmRadio.ForeColor = Color.FromArgb(102, 112, 111);
            mmRadio.Margin = new Padding(3);
            mmRadio.CheckedChanged += delegate
            {
                StyleUnitButtons();
                RenderAll();
            };
            units.Controls.Add(inchesRadio, 0, 0);
            units.Controls.Add(mmRadio, 1, 0);
            header.Controls.Add(units, 2, 0);

            Panel filterCard = CreateCard();
            filterCard.Margin = new Padding(0, 0, 0, 10);
            page.Controls.Add(filterCard, 0, 1);

            TableLayoutPanel filterStack = new TableLayoutPanel();
            filterStack.Dock = DockStyle.Fill;
            filterStack.Padding = new Padding(10);
            filterStack.ColumnCount = 1;
            filterStack.RowCount = 2;
            filterStack.RowStyles.Add(new RowStyle(SizeType.Absolute, 62));
            filterStack.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            filterCard.Controls.Add(filterStack);

            TableLayoutPanel filters = new TableLayoutPanel();
            filters.Dock = DockStyle.Fill;
            filters.ColumnCount = 3;
            filters.RowCount = 1;
            filters.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33F));
            filters.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33F));
            filters.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.34F));
            filterStack.Controls.Add(filters, 0, 0);

            productCombo = CreateCombo();
            productCombo.Items.Add("Casing");
            productCombo.Items.Add("Tubing");
            // Changing the product refills the sizes first and then the weights, because the
            // weight list depends on the size that PopulateSizes selects.
            productCombo.SelectedIndexChanged += delegate
            {
                if (updating)
                {
                    return;
                }
                PopulateSizes();
                PopulateWeights();
                RenderAll();
            };
            sizeCombo = CreateCombo();
            // Changing the size refills only the weights. PopulateWeights keeps the current weight
            // when the new size has it and otherwise picks the lightest.
            sizeCombo.SelectedIndexChanged += delegate
            {
                if (updating)
                {
                    return;
                }
                PopulateWeights();
                RenderAll();
            };
            weightCombo = CreateCombo();
            weightCombo.SelectedIndexChanged += delegate
            {
                if (updating)
                {
                    return;
                }
                RenderAll();
            };

            AddLabeledControl(filters, "PRODUCT", productCombo, 0, 0);
            AddLabeledControl(filters, "SIZE", sizeCombo, 1, 0);
            AddLabeledControl(filters, "NOMINAL WEIGHT", weightCombo, 2, 0);

            // This strip holds a pipe drawing, five value cards and a copy button. Its column
            // styles add up to seven: 100 px, five columns at 20 percent each, and 120 px.
            Panel selectedRow = new Panel();
            selectedRow.Dock = DockStyle.Fill;
            selectedRow.BackColor = Color.FromArgb(248, 250, 248);
            selectedRow.Margin = new Padding(0, 8, 0, 0);
            filterStack.Controls.Add(selectedRow, 0, 1);

            TableLayoutPanel selected = new TableLayoutPanel();
            selected.Dock = DockStyle.Fill;
            selected.Padding = new Padding(14, 10, 12, 10);
            selected.ColumnCount = 7;
            selected.RowCount = 1;
            selected.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100));
            for (int column = 0; column < 5; column++)
            {
                selected.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20));
            }
            selected.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120));
            selectedRow.Controls.Add(selected);

            Panel pipeVisual = new Panel();
            pipeVisual.Dock = DockStyle.Fill;
            pipeVisual.Margin = new Padding(0, 2, 10, 2);
            // Draws a fixed ring centred in the panel and uses no row data, so it looks the same
            // for every selection. Example: a 90×150 client area gives size 78, left 6 and top 36.
            // The inset is max(10, 78/6 = 13) = 13, which leaves an inner white circle 52 px
            // across. Below 12 px nothing is drawn.
            pipeVisual.Paint += delegate(object sender, PaintEventArgs e)
            {
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                int size = Math.Min(pipeVisual.ClientSize.Width, pipeVisual.ClientSize.Height) - 12;
                if (size < 12)
                {
                    return;
                }
                int left = (pipeVisual.ClientSize.Width - size) / 2;
                int top = (pipeVisual.ClientSize.Height - size) / 2;
                using (Brush outerBrush = new SolidBrush(Color.FromArgb(113, 122, 120)))
                using (Brush innerBrush = new SolidBrush(Color.White))
                using (Pen outline = new Pen(Color.FromArgb(160, 167, 164), 1F))
                {
                    e.Graphics.FillEllipse(outerBrush, left, top, size, size);
                    e.Graphics.DrawEllipse(outline, left, top, size, size);
                    int innerInset = Math.Max(10, size / 6);
                    e.Graphics.FillEllipse(innerBrush, left + innerInset, top + innerInset, size - innerInset * 2, size - innerInset * 2);
                    e.Graphics.DrawEllipse(outline, left + innerInset, top + innerInset, size - innerInset * 2, size - innerInset * 2);
                }
            };
            selected.Controls.Add(pipeVisual, 0, 0);
            odValue = AddMetricCard(selected, "OD", 1);
            idValue = AddMetricCard(selected, "ID", 2);
            driftValue = AddMetricCard(selected, "DRIFT", 3);
            wallValue = AddMetricCard(selected, "WALL", 4);
            weightValue = AddMetricCard(selected, "WEIGHT", 5);
            Button copyButton = new Button();
            copyButton.Text = "Copy Result";
            copyButton.Dock = DockStyle.Fill;
            copyButton.Margin = new Padding(8, 18, 0, 18);
            copyButton.BackColor = Color.FromArgb(15, 139, 141);
            copyButton.ForeColor = Color.White;
            copyButton.FlatStyle = FlatStyle.Flat;
            copyButton.FlatAppearance.BorderSize = 0;
            copyButton.Font = new Font("Segoe UI", 9.0F, FontStyle.Bold);
            copyButton.Cursor = Cursors.Hand;
            copyButton.Click += delegate
            {
                // SelectedRow is read at the time of the click, so the copied text always matches
                // the current drop-down selection and unit setting.
                CopyText(ResultCopyText(SelectedRow()), copyButton, "Copy Result");
            };
            selected.Controls.Add(copyButton, 6, 0);

            TableLayoutPanel lower = new TableLayoutPanel();
            lower.Dock = DockStyle.Fill;
            lower.ColumnCount = 2;
            lower.RowCount = 1;
            lower.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 64));
            lower.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 36));
            lower.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            page.Controls.Add(lower, 0, 2);

            Panel tableCard = CreateCard();
            tableCard.Margin = new Padding(0, 0, 8, 0);
            lower.Controls.Add(tableCard, 0, 0);

            TableLayoutPanel tableStack = new TableLayoutPanel();
            tableStack.Dock = DockStyle.Fill;
            tableStack.Padding = new Padding(10);
            tableStack.RowCount = 3;
            tableStack.ColumnCount = 1;
            tableStack.RowStyles.Add(new RowStyle(SizeType.Absolute, 28));
            tableStack.RowStyles.Add(new RowStyle(SizeType.Absolute, 40));
            tableStack.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            tableCard.Controls.Add(tableStack);

            Label search = new Label();
            search.Text = "Quick Search";
            search.Dock = DockStyle.Fill;
            search.Font = new Font("Segoe UI", 10.0F, FontStyle.Bold);
            search.ForeColor = Color.FromArgb(32, 36, 38);
            tableStack.Controls.Add(search, 0, 0);
            searchBox = new TextBox();
            searchBox.Dock = DockStyle.Fill;
            searchBox.Margin = new Padding(0, 2, 0, 7);
            searchBox.Font = new Font("Segoe UI", 9.0F);
            // Each keystroke rebuilds the grid. Searching does not change the drop-downs or the
            // selected row.
            searchBox.TextChanged += delegate
            {
                RenderTable();
            };
            tableStack.Controls.Add(searchBox, 0, 1);

            resultsGrid = new DataGridView();
            resultsGrid.Dock = DockStyle.Fill;
            resultsGrid.ReadOnly = true;
            resultsGrid.AllowUserToAddRows = false;
            resultsGrid.AllowUserToDeleteRows = false;
            resultsGrid.AllowUserToResizeRows = false;
            resultsGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            resultsGrid.MultiSelect = false;
            resultsGrid.RowHeadersVisible = false;
            // Fill mode stretches the six columns across the grid's width. A click on a cell is
            // routed to ResultGridClick, which reads the PipeRow stored in the row's Tag.
            resultsGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            resultsGrid.BackgroundColor = Color.White;
            resultsGrid.BorderStyle = BorderStyle.FixedSingle;
            resultsGrid.GridColor = Color.FromArgb(226, 230, 228);
            resultsGrid.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(237, 242, 239);
            resultsGrid.ColumnHeadersDefaultCellStyle.ForeColor = Color.FromArgb(102, 112, 111);
            resultsGrid.ColumnHeadersDefaultCellStyle.Font = new Font("Segoe UI", 8.0F, FontStyle.Bold);
            resultsGrid.EnableHeadersVisualStyles = false;
            resultsGrid.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224, 242, 241);
            resultsGrid.DefaultCellStyle.SelectionForeColor = Color.FromArgb(32, 36, 38);
            resultsGrid.Columns.Add("Product", "Type");
            resultsGrid.Columns.Add("Size", "Size");
            resultsGrid.Columns.Add("Weight", "Wt");
            resultsGrid.Columns.Add("OD", "OD");
            resultsGrid.Columns.Add("ID", "ID");
            resultsGrid.Columns.Add("Drift", "Drift");
            resultsGrid.CellClick += ResultGridClick;
            tableStack.Controls.Add(resultsGrid, 0, 2);

            Panel customCard = CreateCard();
            customCard.Margin = new Padding(8, 0, 0, 0);
            lower.Controls.Add(customCard, 1, 0);

            TableLayoutPanel custom = new TableLayoutPanel();
            custom.Dock = DockStyle.Fill;
            custom.Padding = new Padding(10);
            custom.ColumnCount = 1;
            custom.RowCount = 6;
            custom.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            custom.RowStyles.Add(new RowStyle(SizeType.Absolute, 32));
            custom.RowStyles.Add(new RowStyle(SizeType.Absolute, 58));
            custom.RowStyles.Add(new RowStyle(SizeType.Absolute, 58));
            custom.RowStyles.Add(new RowStyle(SizeType.Absolute, 58));
            custom.RowStyles.Add(new RowStyle(SizeType.Absolute, 38));
            custom.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            customCard.Controls.Add(custom);

            TableLayoutPanel customHeader = new TableLayoutPanel();
            customHeader.Dock = DockStyle.Fill;
            customHeader.ColumnCount = 2;
            customHeader.RowCount = 1;
            customHeader.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            customHeader.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 72));
            Label customTitle = new Label();
            customTitle.Text = "Custom";
            customTitle.Dock = DockStyle.Fill;
            customTitle.Font = new Font("Segoe UI", 10.0F, FontStyle.Bold);
            customTitle.TextAlign = ContentAlignment.MiddleLeft;
            customHeader.Controls.Add(customTitle, 0, 0);
            Button copyCustom = new Button();
            copyCustom.Text = "Copy";
            copyCustom.Dock = DockStyle.Fill;
            copyCustom.Margin = new Padding(4, 0, 0, 4);
            copyCustom.BackColor = Color.FromArgb(217, 154, 0);
            copyCustom.ForeColor = Color.FromArgb(32, 36, 38);
            copyCustom.FlatStyle = FlatStyle.Flat;
            copyCustom.FlatAppearance.BorderSize = 0;
            copyCustom.Font = new Font("Segoe UI", 8.0F, FontStyle.Bold);
            copyCustom.Cursor = Cursors.Hand;
            customHeader.Controls.Add(copyCustom, 1, 0);
            custom.Controls.Add(customHeader, 0, 0);

            // The three boxes only feed RenderCustom. The starting OD and wall values are set in
            // the constructor after these handlers exist, so they render straight away.
            customOdBox = CreateTextBox();
            customWallBox = CreateTextBox();
            customWeightBox = CreateTextBox();
            customOdBox.TextChanged += delegate { RenderCustom(); };
            customWallBox.TextChanged += delegate { RenderCustom(); };
            customWeightBox.TextChanged += delegate { RenderCustom(); };
            AddLabeledControl(custom, "OD", customOdBox, 0, 1);
            AddLabeledControl(custom, "WALL", customWallBox, 0, 2);
            AddLabeledControl(custom, "WEIGHT", customWeightBox, 0, 3);

            copyCustom.Click += delegate
            {
                CopyText(customResult.Text, copyCustom, "Copy");
            };

            Label customHelp = new Label();
            customHelp.Text = "Enter OD and wall, or OD and weight.";
            customHelp.Dock = DockStyle.Fill;
            customHelp.TextAlign = ContentAlignment.MiddleLeft;
            customHelp.ForeColor = Color.FromArgb(102, 112, 111);
            customHelp.Font = new Font("Segoe UI", 8.0F);
            custom.Controls.Add(customHelp, 0, 4);
            customResult = new Label();
            customResult.Dock = DockStyle.Fill;
            customResult.AutoSize = false;
            customResult.BorderStyle = BorderStyle.FixedSingle;
            customResult.BackColor = Color.FromArgb(248, 250, 248);
            customResult.Padding = new Padding(8);
            customResult.Text = "Enter OD and wall, or OD and weight.";
            custom.Controls.Add(customResult, 0, 5);

            Label note = new Label();
            note.Dock = DockStyle.Fill;
            note.ForeColor = Color.FromArgb(102, 112, 111);
            note.TextAlign = ContentAlignment.MiddleLeft;
            note.Font = new Font("Segoe UI", 7.5F);
            note.Text = "Nominal reference values. Drift is an API-style nominal estimate from body ID. Confirm against the governing API/manufacturer table before engineering or purchasing decisions.\r\nCopyright © 2026 TelteTo Technology - All Rights Reserved.  www.teltetotech.com   info@teltetotech.com";
            page.Controls.Add(note, 0, 3);

            // Runs once at the end so the inches button starts out with the active colours.
            StyleUnitButtons();
        }

        /// <summary>
        /// Returns a white bordered panel that fills its parent cell. Callers set the margin
        /// afterwards.
        /// </summary>
        private Panel CreateCard()
        {
            return new Panel
            {
                Dock = DockStyle.Fill,
                BackColor = Color.White,
                BorderStyle = BorderStyle.FixedSingle
            };
        }

        /// <summary>
        /// Sets colours from the current Checked state of both buttons. It returns early unless
        /// both radios exist.
        /// </summary>
        private void StyleUnitButtons()
        {
            if (inchesRadio == null || mmRadio == null)
            {
                return;
            }
            Color active = Color.FromArgb(15, 139, 141);
            Color inactive = Color.FromArgb(229, 235, 232);
            Color inactiveText = Color.FromArgb(102, 112, 111);
            inchesRadio.BackColor = inchesRadio.Checked ? active : inactive;
            inchesRadio.ForeColor = inchesRadio.Checked ? Color.White : inactiveText;
            mmRadio.BackColor = mmRadio.Checked ? active : inactive;
            mmRadio.ForeColor = mmRadio.Checked ? Color.White : inactiveText;
        }

        /// <summary>
        /// Builds a two-row card, with the caption at 42 percent and the value at 58 percent, in
        /// row 0 of the given column. It returns the value label so that RenderSelected can set its
        /// text later.
        /// </summary>
        private Label AddMetricCard(TableLayoutPanel panel, string title, int column)
        {
            TableLayoutPanel card = new TableLayoutPanel();
            card.Dock = DockStyle.Fill;
            card.RowCount = 2;
            card.ColumnCount = 1;
            card.RowStyles.Add(new RowStyle(SizeType.Percent, 42));
            card.RowStyles.Add(new RowStyle(SizeType.Percent, 58));
            card.Margin = new Padding(3, 8, 3, 8);

            Label titleLabel = new Label();
            titleLabel.Text = title;
            titleLabel.Dock = DockStyle.Fill;
            titleLabel.Font = new Font("Segoe UI", 8.0F, FontStyle.Bold);
            titleLabel.ForeColor = Color.FromArgb(102, 112, 111);
            titleLabel.TextAlign = ContentAlignment.BottomLeft;
            card.Controls.Add(titleLabel, 0, 0);

            Label value = new Label();
            value.Dock = DockStyle.Fill;
            value.Font = new Font("Segoe UI", 11.5F, FontStyle.Bold);
            value.ForeColor = Color.FromArgb(32, 36, 38);
            value.TextAlign = ContentAlignment.TopLeft;
            card.Controls.Add(value, 0, 1);

            panel.Controls.Add(card, column, 0);
            return value;
        }

        /// <summary>
        /// Looks up an embedded manifest resource by name. When the resource is missing, it returns
        /// a 325×62 white bitmap with a drawn text line instead. The resource stream is left open
        /// because Image.FromStream needs its stream for as long as the image is in use.
        /// </summary>
        private Image LoadLogoImage()
        {
            Stream resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("DRALETRALogo");
            if (resourceStream == null)
            {
                Bitmap fallback = new Bitmap(325, 62);
                using (Graphics g = Graphics.FromImage(fallback))
                {
                    g.Clear(Color.White);
                    using (Brush brush = new SolidBrush(Color.FromArgb(8, 82, 82)))
                    using (Font font = new Font("Segoe UI", 18.0F, FontStyle.Bold))
                    {
                        g.DrawString("TelteTo Technology", font, brush, 8F, 14F);
                    }
                }
                return fallback;
            }
            return Image.FromStream(resourceStream);
        }

        /// <summary>
        /// DropDownList lets the user pick only listed items, so SelectedItem is always one of the
        /// strings or WeightItems added in code, and the string comparisons in CurrentProduct and
        /// CurrentSize depend on that.
        /// </summary>
        private ComboBox CreateCombo()
        {
            return new ComboBox
            {
                Dock = DockStyle.Fill,
                DropDownStyle = ComboBoxStyle.DropDownList,
                Margin = new Padding(0, 4, 12, 4),
                Font = new Font("Segoe UI", 9.0F),
                Height = 30
            };
        }

        private TextBox CreateTextBox()
        {
            return new TextBox
            {
                Dock = DockStyle.Fill,
                Margin = new Padding(0, 4, 6, 4),
                Font = new Font("Segoe UI", 9.0F)
            };
        }

        /// <summary>
        /// Stacks an auto-sized caption above the control in a one-column panel and places that
        /// panel in the given cell of the target table.
        /// </summary>
        private void AddLabeledControl(TableLayoutPanel panel, string labelText, Control control, int column, int row)
        {
            TableLayoutPanel stack = new TableLayoutPanel();
            stack.Dock = DockStyle.Fill;
            stack.RowCount = 2;
            stack.ColumnCount = 1;
            stack.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            stack.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            Label label = new Label();
            label.Text = labelText;
            label.AutoSize = true;
            label.Font = new Font("Segoe UI", 8.0F, FontStyle.Bold);
            label.ForeColor = Color.FromArgb(102, 112, 111);
            stack.Controls.Add(label, 0, 0);
            stack.Controls.Add(control, 0, 1);
            panel.Controls.Add(stack, column, row);
        }

        /// <summary>
        /// Puts the caption in row 0 and the value in row 1 of the given column directly, with no
        /// inner card, and returns the value label.
        /// </summary>
        private Label AddMetric(TableLayoutPanel panel, string title, int column)
        {
            Label titleLabel = new Label();
            titleLabel.Text = title;
            titleLabel.AutoSize = true;
            titleLabel.Font = new Font("Segoe UI", 8.0F, FontStyle.Bold);
            titleLabel.ForeColor = Color.FromArgb(102, 112, 111);
            panel.Controls.Add(titleLabel, column, 0);
            Label value = new Label();
            value.AutoSize = true;
            value.Font = new Font("Segoe UI", 12.0F, FontStyle.Bold);
            value.ForeColor = Color.FromArgb(32, 36, 38);
            panel.Controls.Add(value, column, 1);
            return value;
        }

        /// <summary>
        /// The arguments go product, size label, OD, nominal weight, wall. Weight comes before
        /// wall, which is the reverse of the display order. Product keys are lowercase, and
        /// ProductLabel maps them to the drop-down text. Some size labels, such as 4-1/2 in, appear
        /// under both products, so every lookup filters by product first.
        /// </summary>
        private void LoadData()
        {
            Add("casing", "4-1/2 in", 4.5, 9.5, 0.205);
            Add("casing", "4-1/2 in", 4.5, 10.5, 0.224);
            Add("casing", "4-1/2 in", 4.5, 11.6, 0.250);
            Add("casing", "4-1/2 in", 4.5, 13.5, 0.290);
            Add("casing", "4-1/2 in", 4.5, 15.1, 0.337);
            Add("casing", "5 in", 5.000, 11.5, 0.220);
            Add("casing", "5 in", 5.000, 13.0, 0.253);
            Add("casing", "5 in", 5.000, 15.0, 0.296);
            Add("casing", "5 in", 5.000, 18.0, 0.362);
            Add("casing", "5 in", 5.000, 21.4, 0.437);
            Add("casing", "5 in", 5.000, 23.2, 0.478);
            Add("casing", "5-1/2 in", 5.500, 13.0, 0.217);
            Add("casing", "5-1/2 in", 5.500, 14.0, 0.244);
            Add("casing", "5-1/2 in", 5.500, 15.5, 0.275);
            Add("casing", "5-1/2 in", 5.500, 17.0, 0.304);
            Add("casing", "5-1/2 in", 5.500, 20.0, 0.361);
            Add("casing", "5-1/2 in", 5.500, 23.0, 0.415);
            Add("casing", "5-1/2 in", 5.500, 26.0, 0.476);
            Add("casing", "5-1/2 in", 5.500, 29.7, 0.562);
            Add("casing", "6-5/8 in", 6.625, 17.0, 0.226);
            Add("casing", "6-5/8 in", 6.625, 20.0, 0.288);
            Add("casing", "6-5/8 in", 6.625, 24.0, 0.352);
            Add("casing", "6-5/8 in", 6.625, 28.0, 0.417);
            Add("casing", "6-5/8 in", 6.625, 32.0, 0.475);
            Add("casing", "7 in", 7.000, 17.0, 0.231);
            Add("casing", "7 in", 7.000, 20.0, 0.272);
            Add("casing", "7 in", 7.000, 23.0, 0.317);
            Add("casing", "7 in", 7.000, 26.0, 0.362);
            Add("casing", "7 in", 7.000, 29.0, 0.408);
            Add("casing", "7 in", 7.000, 32.0, 0.453);
            Add("casing", "7 in", 7.000, 35.0, 0.498);
            Add("casing", "7 in", 7.000, 38.0, 0.540);
            Add("casing", "7-5/8 in", 7.625, 24.0, 0.300);
            Add("casing", "7-5/8 in", 7.625, 26.4, 0.328);
            Add("casing", "7-5/8 in", 7.625, 29.7, 0.375);
            Add("casing", "7-5/8 in", 7.625, 33.7, 0.430);
            Add("casing", "7-5/8 in", 7.625, 39.0, 0.500);
            Add("casing", "8-5/8 in", 8.625, 24.0, 0.264);
            Add("casing", "8-5/8 in", 8.625, 28.0, 0.304);
            Add("casing", "8-5/8 in", 8.625, 32.0, 0.352);
            Add("casing", "8-5/8 in", 8.625, 36.0, 0.400);
            Add("casing", "8-5/8 in", 8.625, 40.0, 0.450);
            Add("casing", "8-5/8 in", 8.625, 44.0, 0.500);
            Add("casing", "8-5/8 in", 8.625, 49.0, 0.557);
            Add("casing", "9-5/8 in", 9.625, 32.3, 0.312);
            Add("casing", "9-5/8 in", 9.625, 36.0, 0.352);
            Add("casing", "9-5/8 in", 9.625, 40.0, 0.395);
            Add("casing", "9-5/8 in", 9.625, 43.5, 0.435);
            Add("casing", "9-5/8 in", 9.625, 47.0, 0.472);
            Add("casing", "9-5/8 in", 9.625, 53.5, 0.545);
            Add("casing", "9-5/8 in", 9.625, 58.4, 0.595);
            Add("casing", "10-3/4 in", 10.750, 32.75, 0.279);
            Add("casing", "10-3/4 in", 10.750, 40.5, 0.350);
            Add("casing", "10-3/4 in", 10.750, 45.5, 0.400);
            Add("casing", "10-3/4 in", 10.750, 51.0, 0.450);
            Add("casing", "10-3/4 in", 10.750, 55.5, 0.495);
            Add("casing", "10-3/4 in", 10.750, 60.7, 0.545);
            Add("casing", "10-3/4 in", 10.750, 65.7, 0.595);
            Add("casing", "11-3/4 in", 11.750, 42.0, 0.333);
            Add("casing", "11-3/4 in", 11.750, 47.0, 0.375);
            Add("casing", "11-3/4 in", 11.750, 54.0, 0.435);
            Add("casing", "11-3/4 in", 11.750, 60.0, 0.489);
            Add("casing", "11-3/4 in", 11.750, 65.0, 0.534);
            Add("casing", "13-3/8 in", 13.375, 48.0, 0.330);
            Add("casing", "13-3/8 in", 13.375, 54.5, 0.380);
            Add("casing", "13-3/8 in", 13.375, 61.0, 0.430);
            Add("casing", "13-3/8 in", 13.375, 68.0, 0.480);
            Add("casing", "13-3/8 in", 13.375, 72.0, 0.514);
            Add("casing", "16 in", 16.000, 65.0, 0.375);
            Add("casing", "16 in", 16.000, 75.0, 0.438);
            Add("casing", "16 in", 16.000, 84.0, 0.495);
            Add("casing", "16 in", 16.000, 109.0, 0.656);
            Add("casing", "20 in", 20.000, 94.0, 0.438);
            Add("casing", "20 in", 20.000, 106.5, 0.500);
            Add("casing", "20 in", 20.000, 133.0, 0.635);
            Add("tubing", "1.050 in", 1.050, 1.14, 0.113);
            Add("tubing", "1.315 in", 1.315, 1.70, 0.133);
            Add("tubing", "1.660 in", 1.660, 2.40, 0.140);
            Add("tubing", "1.900 in", 1.900, 2.40, 0.125);
            Add("tubing", "1.900 in", 1.900, 2.75, 0.145);
            Add("tubing", "1.900 in", 1.900, 3.65, 0.200);
            Add("tubing", "1.900 in", 1.900, 4.42, 0.250);
            Add("tubing", "2-1/16 in", 2.063, 3.25, 0.156);
            Add("tubing", "2-1/16 in", 2.063, 4.50, 0.218);
            Add("tubing", "2-3/8 in", 2.375, 4.00, 0.167);
            Add("tubing", "2-3/8 in", 2.375, 4.60, 0.190);
            Add("tubing", "2-3/8 in", 2.375, 4.70, 0.190);
            Add("tubing", "2-3/8 in", 2.375, 5.80, 0.254);
            Add("tubing", "2-3/8 in", 2.375, 6.60, 0.280);
            Add("tubing", "2-7/8 in", 2.875, 6.40, 0.217);
            Add("tubing", "2-7/8 in", 2.875, 6.50, 0.217);
            Add("tubing", "2-7/8 in", 2.875, 7.80, 0.276);
            Add("tubing", "2-7/8 in", 2.875, 8.70, 0.308);
            Add("tubing", "2-7/8 in", 2.875, 9.50, 0.336);
            Add("tubing", "3-1/2 in", 3.500, 7.70, 0.216);
            Add("tubing", "3-1/2 in", 3.500, 9.20, 0.254);
            Add("tubing", "3-1/2 in", 3.500, 10.20, 0.289);
            Add("tubing", "3-1/2 in", 3.500, 12.70, 0.375);
            Add("tubing", "3-1/2 in", 3.500, 15.50, 0.476);
            Add("tubing", "4 in", 4.000, 9.50, 0.226);
            Add("tubing", "4 in", 4.000, 10.70, 0.262);
            Add("tubing", "4 in", 4.000, 11.00, 0.262);
            Add("tubing", "4-1/2 in", 4.500, 12.60, 0.271);
            Add("tubing", "4-1/2 in", 4.500, 13.50, 0.290);
            Add("tubing", "4-1/2 in", 4.500, 15.10, 0.337);
        }

        /// <summary>
        /// Stores only the five given values; ID and drift are read later from the PipeRow
        /// properties.
        /// </summary>
        private void Add(string product, string size, double od, double weight, double wall)
        {
            rows.Add(new PipeRow { Product = product, Size = size, OD = od, Weight = weight, Wall = wall });
        }

        /// <summary>
        /// Maps the drop-down text to the lowercase key used in the rows, and treats no selection
        /// as casing.
        /// </summary>
        private string CurrentProduct()
        {
            return productCombo.SelectedItem == null || productCombo.SelectedItem.ToString() == "Casing" ? "casing" : "tubing";
        }

        /// <summary>
        /// Rebuilds the size list for the current product while updating is set, and restores the
        /// previous size if the new list still has it. Otherwise it selects the first entry, and an
        /// empty list leaves nothing selected.
        /// </summary>
        private void PopulateSizes()
        {
            updating = true;
            string existing = sizeCombo.SelectedItem == null ? null : sizeCombo.SelectedItem.ToString();
            sizeCombo.Items.Clear();
            // Orders by numeric OD and not by label text, so 9-5/8 in (9.625) comes before 10-3/4
            // in (10.75), whereas a string sort would put "10-3/4" ahead of "4-1/2". Grouping
            // first keeps each label once, even though one label has several weight rows.
            List<string> items = rows
                .Where(r => r.Product == CurrentProduct())
                .GroupBy(r => r.Size)
                .Select(g => g.OrderBy(r => r.OD).First())
                .OrderBy(r => r.OD)
                .Select(r => r.Size)
                .ToList();
            foreach (string item in items)
            {
                sizeCombo.Items.Add(item);
            }
            if (existing != null && items.Contains(existing))
            {
                sizeCombo.SelectedItem = existing;
            }
            else if (items.Count > 0)
            {
                sizeCombo.SelectedIndex = 0;
            }
            updating = false;
        }

        /// <summary>
        /// Rebuilds the weight list for the current product and size, lightest first. The old
        /// weight is read before the list is cleared, so it can be kept when the new size has the
        /// same weight.
        /// </summary>
        private void PopulateWeights()
        {
            updating = true;
            double existing = CurrentWeight();
            weightCombo.Items.Clear();
            List<double> weights = rows
                .Where(r => r.Product == CurrentProduct() && r.Size == CurrentSize())
                .OrderBy(r => r.Weight)
                .Select(r => r.Weight)
                .ToList();
            foreach (double weight in weights)
            {
                weightCombo.Items.Add(new WeightItem { Value = weight, Text = WeightLabel(weight) });
            }
            // The fallback chain is the previous weight, then the lightest weight, then 0.0. When
            // there are no items, SelectWeight leaves the combo empty.
            SelectWeight(weights.Contains(existing) ? existing : (weights.Count > 0 ? weights[0] : 0.0));
            updating = false;
        }

        /// <summary>
        /// An empty string matches no row label, so a missing size selection filters out every row.
        /// </summary>
        private string CurrentSize()
        {
            return sizeCombo.SelectedItem == null ? "" : sizeCombo.SelectedItem.ToString();
        }

        /// <summary>
        /// A missing selection reads as 0.0, which matches no row weight in the table.
        /// </summary>
        private double CurrentWeight()
        {
            WeightItem item = weightCombo.SelectedItem as WeightItem;
            return item == null ? 0.0 : item.Value;
        }

        /// <summary>
        /// Matches within 0.0001 instead of exact equality, so a double such as 60.7 from the
        /// constructor still finds its item. If nothing matches and there are items, it falls back
        /// to index 0, which is the lightest weight because the list is sorted.
        /// </summary>
        private void SelectWeight(double weight)
        {
            for (int i = 0; i < weightCombo.Items.Count; i++)
            {
                WeightItem item = weightCombo.Items[i] as WeightItem;
                if (item != null && Math.Abs(item.Value - weight) < 0.0001)
                {
                    weightCombo.SelectedIndex = i;
                    return;
                }
            }
            if (weightCombo.Items.Count > 0)
            {
                weightCombo.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Matches product, size and weight, using the same tolerance as SelectWeight. If nothing
        /// matches, it returns the first row of the current product in load order: the 4-1/2 in 9.5
        /// lb/ft row for casing, or the 1.050 in row for tubing.
        /// </summary>
        private PipeRow SelectedRow()
        {
            return rows.FirstOrDefault(r => r.Product == CurrentProduct() && r.Size == CurrentSize() && Math.Abs(r.Weight - CurrentWeight()) < 0.0001)
                ?? rows.First(r => r.Product == CurrentProduct());
        }

        /// <summary>
        /// Does nothing until a product is chosen. It fills only the lists that are still empty, so
        /// it does not overwrite a selection made by a handler, and then draws the value cards, the
        /// grid and the custom result in that order.
        /// </summary>
        private void RenderAll()
        {
            if (productCombo.SelectedItem == null)
            {
                return;
            }
            if (sizeCombo.Items.Count == 0)
            {
                PopulateSizes();
            }
            if (weightCombo.Items.Count == 0)
            {
                PopulateWeights();
            }
            RenderSelected();
            RenderTable();
            RenderCustom();
        }

        /// <summary>
        /// ID and drift come from PipeRow, and all four lengths go through UnitValue. Weight is
        /// always shown in lb/ft, whatever the unit setting.
        /// </summary>
        private void RenderSelected()
        {
            PipeRow row = SelectedRow();
            odValue.Text = UnitValue(row.OD);
            idValue.Text = UnitValue(row.ID);
            driftValue.Text = UnitValue(row.Drift);
            wallValue.Text = UnitValue(row.Wall);
            weightValue.Text = WeightLabel(row.Weight);
        }

        /// <summary>
        /// Rebuilds every grid row from scratch. The scroll position is captured before the clear
        /// and put back afterwards, so typing or changing units does not jump the list back to the
        /// top.
        /// </summary>
        private void RenderTable()
        {
            if (resultsGrid == null)
            {
                return;
            }
            string filter = searchBox == null ? "" : searchBox.Text.Trim().ToLowerInvariant();
            string[] terms = filter.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            PipeRow selected = SelectedRow();
            int selectedIndex = -1;
            int firstDisplayed = FirstDisplayedRowIndex();
            // An empty search shows only the current product. Once there is text, both products
            // are searched, and a row must contain every space-separated term. Example: "tubing
            // 2-7/8" keeps the five 2-7/8 in tubing rows.
            List<PipeRow> displayRows = rows.Where(delegate(PipeRow row)
            {
                if (terms.Length == 0)
                {
                    return row.Product == CurrentProduct();
                }
                return terms.All(delegate(string term)
                {
                    return SearchText(row).Contains(term);
                });
            })
            .OrderBy(r => r.Product)
            .ThenBy(r => r.OD)
            .ThenBy(r => r.Weight)
            .ToList();
            resultsGrid.Rows.Clear();
            foreach (PipeRow row in displayRows)
            {
                // Add returns the new row's index, which is kept so the row that matches the
                // drop-down selection can be highlighted after the loop.
                int index = resultsGrid.Rows.Add(
                    ProductLabel(row.Product),
                    row.Size,
                    row.Weight.ToString("0.0", CultureInfo.InvariantCulture),
                    ShortUnitValue(row.OD),
                    ShortUnitValue(row.ID),
                    ShortUnitValue(row.Drift));
                // The Tag carries the PipeRow, so a click can get back to the data without parsing
                // the cell text.
                resultsGrid.Rows[index].Tag = row;
                if (RowMatches(row, selected))
                {
                    selectedIndex = index;
                }
            }
            // Clears the selection the grid makes on its own. The selected row is highlighted only
            // when the current selection is among the filtered rows.
            resultsGrid.ClearSelection();
            if (selectedIndex >= 0)
            {
                resultsGrid.Rows[selectedIndex].Selected = true;
            }
            // Only an index that is still in range is restored, because a narrower filter can
            // leave fewer rows than before. If the setter throws, the grid keeps whatever scroll
            // position it has.
            if (firstDisplayed >= 0 && firstDisplayed < resultsGrid.Rows.Count)
            {
                try
                {
                    resultsGrid.FirstDisplayedScrollingRowIndex = firstDisplayed;
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        /// <summary>
        /// Returns -1 for an empty grid or when the property getter throws, and RenderTable treats
        /// -1 as nothing to restore.
        /// </summary>
        private int FirstDisplayedRowIndex()
        {
            if (resultsGrid == null || resultsGrid.Rows.Count == 0)
            {
                return -1;
            }
            try
            {
                return resultsGrid.FirstDisplayedScrollingRowIndex;
            }
            catch (InvalidOperationException)
            {
                return -1;
            }
        }

        /// <summary>
        /// Rows are treated as the same when product, size and weight agree within 0.0001. Either
        /// one being null counts as no match.
        /// </summary>
        private bool RowMatches(PipeRow left, PipeRow right)
        {
            return left != null && right != null && left.Product == right.Product && left.Size == right.Size && Math.Abs(left.Weight - right.Weight) < 0.0001;
        }

        /// <summary>
        /// Joins the raw fields and the formatted weight into one lowercase string. Because of
        /// this, a term can match "26" inside the raw weight or "lb/ft" inside the label. Numbers
        /// use the invariant culture, so they always contain a dot.
        /// </summary>
        private string SearchText(PipeRow row)
        {
            return string.Join(" ", new[]
            {
                row.Product,
                row.Size,
                row.OD.ToString(CultureInfo.InvariantCulture),
                row.ID.ToString(CultureInfo.InvariantCulture),
                row.Drift.ToString(CultureInfo.InvariantCulture),
                row.Wall.ToString(CultureInfo.InvariantCulture),
                row.Weight.ToString(CultureInfo.InvariantCulture),
                WeightLabel(row.Weight)
            }).ToLowerInvariant();
        }

        /// <summary>
        /// Row index -1 is the header, and it is ignored along with anything out of range.
        /// </summary>
        private void ResultGridClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= resultsGrid.Rows.Count)
            {
                return;
            }
            PipeRow row = resultsGrid.Rows[e.RowIndex].Tag as PipeRow;
            if (row == null)
            {
                return;
            }
            // Setting updating suppresses the product handler. PopulateSizes clears the flag again
            // on exit, so the size assignment that follows can still run the size handler before
            // the explicit weight refresh.
            updating = true;
            productCombo.SelectedItem = ProductLabel(row.Product);
            PopulateSizes();
            sizeCombo.SelectedItem = row.Size;
            PopulateWeights();
            SelectWeight(row.Weight);
            updating = false;
            // Runs after updating is cleared, so the value cards and the grid redraw for the
            // clicked row.
            RenderAll();
        }

        /// <summary>
        /// An entered wall takes priority over an entered weight; a weight is used only when the
        /// wall is missing or not positive. Inputs are treated as inches and then formatted in the
        /// current unit. Example: OD 15 and wall 0.25 give ID 14.500 in and weight 10.69 × 14.75 ×
        /// 0.25 = 39.4 lb/ft.
        /// </summary>
        private void RenderCustom()
        {
            if (customResult == null)
            {
                return;
            }
            double od, wall, weight;
            bool hasOd = TryRead(customOdBox, out od);
            bool hasWall = TryRead(customWallBox, out wall);
            bool hasWeight = TryRead(customWeightBox, out weight);
            if (!hasOd || od <= 0)
            {
                customResult.ForeColor = Color.FromArgb(102, 112, 111);
                customResult.Text = "Enter OD and wall, or OD and weight.";
                return;
            }
            double calculatedWall = 0;
            if (hasWall && wall > 0)
            {
                calculatedWall = wall;
            }
            else if (hasWeight && weight > 0)
            {
                calculatedWall = WallFromWeight(od, weight);
            }
            // Rejects a wall of zero, which is what WallFromWeight returns when no wall can be
            // solved, as well as any wall that would leave an ID of zero or less. For example, OD
            // 1 with wall 0.5 is rejected.
            if (calculatedWall <= 0 || calculatedWall * 2 >= od)
            {
                customResult.ForeColor = Color.FromArgb(183, 68, 51);
                customResult.Text = "Check the OD, wall, and weight values.";
                return;
            }
            double calculatedId = PipeRow.Round(od - calculatedWall * 2, 3);
            // This is the same relation that WallFromWeight solves in reverse. Entering OD 5 and
            // weight 18 gives a wall of 0.363, and this line then gives 18.0 lb/ft again.
            double weightResult = 10.69 * (od - calculatedWall) * calculatedWall;
            customResult.ForeColor = Color.FromArgb(32, 36, 38);
            customResult.Text = string.Format(CultureInfo.InvariantCulture, "ID: {0}\r\nWALL: {1}\r\nOD: {2}\r\nWEIGHT: {3} lb/ft",
                UnitValue(calculatedId), UnitValue(calculatedWall), UnitValue(od), weightResult.ToString("0.0", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Parses with the invariant culture, so "0.25" reads the same on any locale, while "0,25"
        /// fails and returns false. Blank text also returns false, with the value left at 0.
        /// </summary>
        private bool TryRead(TextBox textBox, out double value)
        {
            value = 0;
            if (textBox == null || string.IsNullOrWhiteSpace(textBox.Text))
            {
                return false;
            }
            return double.TryParse(textBox.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// Solves weight = 10.69 × (od − t) × t for t, which is the quadratic t² − od·t +
        /// weight/10.69 = 0, and takes the smaller root. Example: od 5 and weight 18 give inside =
        /// 25 − 6.735 = 18.265, a square root of 4.274, and t = 0.363. A non-positive discriminant,
        /// as with od 2 and weight 20, returns 0.
        /// </summary>
        private double WallFromWeight(double od, double weight)
        {
            double inside = od * od - (4.0 * weight / 10.69);
            if (inside <= 0)
            {
                return 0;
            }
            return (od - Math.Sqrt(inside)) / 2.0;
        }

        /// <summary>
        /// Copies size, weight, ID, drift and wall, in that order, with lengths in the current unit
        /// and CRLF line breaks.
        /// </summary>
        private string ResultCopyText(PipeRow row)
        {
            return string.Format(CultureInfo.InvariantCulture, "PIPE SIZE: {0}\r\nWEIGHT: {1}\r\nID: {2}\r\nDRIFT: {3}\r\nWALL: {4}",
                row.Size,
                WeightLabel(row.Weight),
                UnitValue(row.ID),
                UnitValue(row.Drift),
                UnitValue(row.Wall));
        }

        /// <summary>
        /// Each successful copy starts its own one-shot timer, which stops and disposes of itself
        /// on its first tick and then restores the button caption after 1.2 s. If the clipboard
        /// call throws, the caption is left unchanged and a warning box shows the message.
        /// </summary>
        private void CopyText(string text, Button button, string defaultLabel)
        {
            try
            {
                Clipboard.SetText(text ?? "");
                button.Text = "Copied";
                Timer timer = new Timer();
                timer.Interval = 1200;
                timer.Tick += delegate
                {
                    timer.Stop();
                    timer.Dispose();
                    button.Text = defaultLabel;
                };
                timer.Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Copy failed: " + ex.Message, "API Casing & Tubing Size Calculator", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Any key other than "casing" maps to Tubing.
        /// </summary>
        private string ProductLabel(string product)
        {
            return product == "casing" ? "Casing" : "Tubing";
        }

        private string WeightLabel(double weight)
        {
            return weight.ToString("0.0", CultureInfo.InvariantCulture) + " lb/ft";
        }

        /// <summary>
        /// Values are stored in inches. Metric output multiplies by 25.4 and shows two decimals
        /// instead of three, so 10.75 becomes "273.05 mm" or "10.750 in".
        /// </summary>
        private string UnitValue(double value)
        {
            if (UseMetric)
            {
                return (value * 25.4).ToString("0.00", CultureInfo.InvariantCulture) + " mm";
            }
            return value.ToString("0.000", CultureInfo.InvariantCulture) + " in";
        }

        /// <summary>
        /// Uses the same conversion as UnitValue but without a unit suffix, because the grid cells
        /// rely on the unit toggle for context.
        /// </summary>
        private string ShortUnitValue(double value)
        {
            if (UseMetric)
            {
                return (value * 25.4).ToString("0.00", CultureInfo.InvariantCulture);
            }
            return value.ToString("0.000", CultureInfo.InvariantCulture);
        }
    }
}
