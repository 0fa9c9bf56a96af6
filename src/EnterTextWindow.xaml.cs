/*
 * Runs a dialog that asks for a new project name, where each project is a directory in the user's
 * isolated storage for the application. On open it proposes the first free name of the form
 * MeinProjekt, MeinProjekt1, MeinProjekt2 and so on, and selects it. OK checks the typed name and,
 * if that directory already exists, asks before overwriting it. Overwriting deletes the project's
 * files and its images, thumbs and clipboard subfolders, then passes the name to
 * MainWindow.DeleteProject. The dialog closes with true when the name may be used, and with false
 * on cancel or error.
 */
using System;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;

namespace Designer
{
    /// <summary>
    /// Interaction logic for EnterTextWindow.xaml
    /// </summary>
    public partial class EnterTextWindow : Window
    {
        /// <summary>
        /// Set from the text box on every OK click, even one that is then rejected, so callers
        /// should read it only after a true result.
        /// </summary>
        public string m_strText01 = "";
        /// <summary>
        /// The currently open project's name; OK refuses it so that project is never deleted, and
        /// its empty default matches nothing because empty names are rejected first.
        /// </summary>
        public string m_strProjectOpen = "";

        public EnterTextWindow()
        {
            InitializeComponent();
            SetNewProjectName();
            TextEnter.Focus();
        }

        /// <summary>
        /// If MeinProjekt and MeinProjekt1 exist, the loop tests 1 and then 2 and proposes
        /// MeinProjekt2; a gap is filled first, so an existing MeinProjekt3 does not matter if
        /// MeinProjekt is free.
        /// </summary>
        private void SetNewProjectName()
        {
            try
            {
                string strName = "MeinProjekt";
                int iAppend = 0;
                if (ProjectNameExists(strName))
                {
                    do
                    {
                        iAppend += 1;
                        strName = "MeinProjekt" + iAppend.ToString();
                    } while (ProjectNameExists(strName));
                }
                TextEnter.Text = strName;
                TextEnter.Focus();
                // Selecting all the text lets the user type over the proposal at once.
                TextEnter.Select(0, TextEnter.Text.Length);
            }
            catch (Exception ex)
            {
                MessageBox.Show(Application.Current.MainWindow, "Ausnahme in SetNewProjectName:\n" + ex.Message);
                this.DialogResult = false;
            }
        }
        /// <summary>
        /// Only a directory of that name counts; a file with the same name is not treated as a
        /// project.
        /// </summary>
        private bool ProjectNameExists(string strName)
        {
            bool blnExists = false;
            using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (isf.DirectoryExists(strName))
                {
                    blnExists = true;
                }
            }
            return blnExists;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                m_strText01 = TextEnter.Text;
                // Checks run in order and each one returns with the dialog still open, so the user
                // can correct the name.
                if (m_strText01.Length == 0)
                {
                    MessageBox.Show(Application.Current.MainWindow, "Bitte Namen eingeben");
                    return;
                }
                else if (m_strText01.Length > 50)
                {
                    MessageBox.Show(Application.Current.MainWindow, "Max. 50 Zeichen erlaubt");
                    return;
                }
                else if (m_strText01.Contains("/") || m_strText01.Contains("\\") || m_strText01.Contains(".") || m_strText01.Contains(",") || m_strText01.Contains(";"))
                {
                    MessageBox.Show(Application.Current.MainWindow, "Bitte keine Sonderzeichen verwenden");
                    return;
                }
                else if (m_strText01.Equals(m_strProjectOpen))
                {
                    MessageBox.Show(Application.Current.MainWindow, "Ein geöffnetes Projekt kann nicht überschrieben werden");
                    return;
                }
                using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (isf.DirectoryExists(m_strText01))
                    {
                        if (MessageBox.Show(Application.Current.MainWindow, "Name existiert bereits. Klicken Sie auf OK, um das vorhandene Projekt zu überschreiben.", "Neues Projekt", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                        {
                            // The pattern lists only files directly in the project directory, and
                            // the names come back without the directory, so it is added again to
                            // delete them.
                            foreach (string sFileName in isf.GetFileNames(m_strText01 + "\\*.*"))
                            {
                                isf.DeleteFile(m_strText01 + "/" + sFileName);
                            }
                            string strDir = m_strText01 + "/images";
                            if (isf.DirectoryExists(strDir))
                            {
                                foreach (string sFileName in isf.GetFileNames(strDir + "\\*.*"))
                                {
                                    isf.DeleteFile(strDir + "/" + sFileName);
                                }
                                isf.DeleteDirectory(strDir);
                            }
                            strDir = m_strText01 + "/thumbs";
                            if (isf.DirectoryExists(strDir))
                            {
                                foreach (string sFileName in isf.GetFileNames(strDir + "\\*.*"))
                                {
                                    isf.DeleteFile(strDir + "/" + sFileName);
                                }
                                isf.DeleteDirectory(strDir);
                            }
                            strDir = m_strText01 + "/clipboard";
                            if (isf.DirectoryExists(strDir))
                            {
                                foreach (string sFileName in isf.GetFileNames(strDir + "\\*.*"))
                                {
                                    isf.DeleteFile(strDir + "/" + sFileName);
                                }
                                isf.DeleteDirectory(strDir);
                            }
                            // DeleteDirectory only removes an empty directory, so the project's
                            // files and its images, thumbs and clipboard subfolders are cleared
                            // first; DeleteProject clears the other subfolders (undo, preview, ...).
                            ((MainWindow)Application.Current.MainWindow).DeleteProject(m_strText01);
                        }
                        else
                        {
                            // Declining the overwrite closes the dialog instead of returning to
                            // the text box.
                            this.DialogResult = false;
                            return;
                        }
                    }
                }
                // Reached for a name not yet in use, or after the old project was cleared.
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                // Any storage error closes the dialog with false, so the caller does not use the
                // name.
                MessageBox.Show(Application.Current.MainWindow, "Ausnahme in EnterTextWindow/OKButton_Click:\n" + ex.Message);
                this.DialogResult = false;
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
