// Stand-ins for the maker's common controls Vector.Common.Forms.TitledGroup and PathEdit, which
// can't be had: only the members that ImportExportDialog's designer sets.
using System.Windows.Forms;

namespace Vector.Common.Forms
{
    // A panel that shows its Title as a heading above the controls it holds.
    public class TitledGroup : Panel
    {
        private Label mTitleLbl;

        public TitledGroup()
        {
            mTitleLbl = new Label();
            mTitleLbl.AutoSize = true;
            mTitleLbl.Font = new System.Drawing.Font(Font, System.Drawing.FontStyle.Bold);
            mTitleLbl.Location = new System.Drawing.Point(6, 8);
            Controls.Add(mTitleLbl);
        }

        public string Title
        {
            get { return mTitleLbl.Text; }
            set { mTitleLbl.Text = value; }
        }

        public bool AutoSizeGroup { get; set; }
        public System.Drawing.Image Image { get; set; }
        public string ImageToolTip { get; set; }
        public string TitleToolTip { get; set; }
    }

    // A text box holding Path and a button that browses for it with a file dialog.
    public class PathEdit : UserControl
    {
        private TextBox mPathText;
        private Button mBrowseBtn;

        public PathEdit()
        {
            mBrowseBtn = new Button();
            mBrowseBtn.Text = "...";
            mBrowseBtn.Width = 30;
            mBrowseBtn.Dock = DockStyle.Right;
            mBrowseBtn.Click += mBrowseBtn_Click;
            mPathText = new TextBox();
            mPathText.Dock = DockStyle.Fill;
            Controls.Add(mPathText);
            Controls.Add(mBrowseBtn);
        }

        public string Path
        {
            get { return mPathText.Text; }
            set { mPathText.Text = value; }
        }

        public string Filter { get; set; }
        public string DefaultExtension { get; set; }

        private void mBrowseBtn_Click(object sender, System.EventArgs e)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = Filter;
                dialog.DefaultExt = DefaultExtension;
                dialog.OverwritePrompt = false;
                dialog.FileName = Path;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    Path = dialog.FileName;
                }
            }
        }
    }
}
