using System.Windows.Forms;

namespace _galreLin
{
    /// <summary>
    /// Edits the description written with an exported timing. OK and Cancel close it with their
    /// DialogResult; the date modified is kept from the description that was set.
    /// </summary>
    public partial class CarDescriptionDialog : Form
    {
        private Description mDescription;

        public CarDescriptionDialog()
        {
            InitializeComponent();
        }

        public void SetDescription(Description pDescription)
        {
            mDescription = pDescription;
            mTxtAuthor.Text = pDescription.Author;
            mTxtBrand.Text = pDescription.Brand;
            mTxtModel.Text = pDescription.Model;
            mTxtEngine.Text = pDescription.Engine;
            mTxtComments.Text = pDescription.Comments;
        }

        /// <summary>
        /// A new Description with the edited fields on each call.
        /// </summary>
        public Description GetDescription()
        {
            Description lDescription = new Description();
            lDescription.Author = mTxtAuthor.Text;
            lDescription.Brand = mTxtBrand.Text;
            lDescription.Model = mTxtModel.Text;
            lDescription.Engine = mTxtEngine.Text;
            lDescription.Comments = mTxtComments.Text;
            lDescription.DateModified = mDescription.DateModified;
            return lDescription;
        }
    }
}
