using System.Windows.Forms;
using TELTATRO.CatapultDitaImportUserInterfaceKit;
using Xunit;

namespace DitaImportTests
{
	public class WizardTests
	{
		[Fact]
		public void WizardOpensOnItsFirstPage ()
		{
			ImportWizardDialog wizard = new ImportWizardDialog (true);
			string subheading = null;
			bool firstShown = false;
			Ui.Show (wizard, () => {
				subheading = wizard.WizardSubheading;
				firstShown = wizard.FindPage ("ProjectInfoDITA").Visible;
				return DialogResult.Cancel;
			});
			Assert.True (firstShown);
			Assert.Equal ("Enter Project Info...", subheading);
		}
	}
}
