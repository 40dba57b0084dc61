/*
 * Binds the WPF list boxes to MarketData's company and modifier lists, and copies the selected
 * listing into editor controls and back. MarketData.Start runs before any list is bound. Each
 * change to the model is either a MarketData call or a direct edit of the selected listing,
 * followed by RefreshLists or FillCompanyLists so the views match the model again. The company and
 * modifier properties re-read the list selection on every access, so each step acts on whatever is
 * selected at that moment. The apply handlers check validity first, write every field, regenerate
 * the enum, and then refill the views from the model.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace Stockstar
{
    /// <summary>
    /// The editor's main window: the company and modifier lists of MarketData with an editor for
    /// the selected one of each, load and save, the Output menu and the Simulator.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Filter entries come in description|pattern pairs, and the first pair is the one a dialog
        /// starts with, so load and save offer .dat files before all files.
        /// </summary>
        private const string DataFilter = "Stockstar data (*.dat)|*.dat|All files (*.*)|*.*";

        // The listings that the editors show: those selected in the lists.
        private MarketData.CompanyListing company { get { return companylist.SelectedItem as MarketData.CompanyListing; } }
        private MarketData.ModifierListing modifier { get { return modifierlist.SelectedItem as MarketData.ModifierListing; } }

        public MainWindow()
        {
            InitializeComponent();
            // Start runs before the ItemsSource assignments, so the lists bound below are the ones
            // present after it.
            MarketData.Start();
            companylist.ItemsSource = MarketData.getCompanyList;
            // The competitor picker is bound to the same list object as companylist, so
            // RefreshLists must refresh both whenever companies change.
            cocompetitorpick.ItemsSource = MarketData.getCompanyList;
            modifierlist.ItemsSource = MarketData.getModifierList;
        }

        /// <summary>
        /// ItemsSource is set only once, to the list objects themselves, so additions, removals and
        /// renames show only after Items.Refresh. The editors are refilled afterwards because a
        /// load or a removal can change or clear the selected listing.
        /// </summary>
        private void RefreshLists()
        {
            companylist.Items.Refresh();
            cocompetitorpick.Items.Refresh();
            modifierlist.Items.Refresh();
            FillCompany();
            FillModifier();
        }

        private void load_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = DataFilter;
            // ShowDialog returns a nullable bool, so the comparison with true treats both false
            // and null as a cancel.
            if (dialog.ShowDialog(this) != true) return;
            MarketData.LoadData(dialog.FileName);
            RefreshLists();
        }

        private void save_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = DataFilter;
            if (dialog.ShowDialog(this) != true) return;
            MarketData.SaveData(dialog.FileName);
            RefreshLists();
        }

        private void output_Click(object sender, RoutedEventArgs e)
        {
            // OriginalSource is the item that was clicked, not the element the handler is attached
            // to. An item without a Tag is ignored.
            MenuItem item = e.OriginalSource as MenuItem;
            if (item == null || item.Tag == null) return;
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "All files (*.*)|*.*";
            if (dialog.ShowDialog(this) != true) return;
            string file = dialog.FileName;
            // The Tag selects the writer. A tag that matches no case still asks for a file, but
            // nothing is written to it.
            switch ((string)item.Tag)
            {
                case "Headers": MarketData.OutputHeaders(file); break;
                case "Strings": MarketData.OutputStrings(file); break;
                case "OnlineModifiers": MarketData.OutputOnlineModifiers(file); break;
                case "OverviewDocument": MarketData.OutPutOverviewDocument(file); break;
                case "MethodDocument": MarketData.OutPutMethodDocument(file); break;
                case "NewMethodDocument": MarketData.OutPutNewMethodDocument(file); break;
                case "WarningDocument": MarketData.OutPutWarningDocument(file); break;
                case "OverviewCsv": MarketData.OutputOverviewCsv(file); break;
                case "CsvOnline": MarketData.OutputCsvForAnalytics_Online(file); break;
                case "CsvOffline": MarketData.OutputCsvForAnalytics_Offline(file); break;
                case "CsvBoth": MarketData.OutputCsvForAnalytics_Both(file); break;
            }
            // The header's modifier list renames duplicate enums in the model itself.
            RefreshLists();
        }

        private void addcompany_Click(object sender, RoutedEventArgs e)
        {
            // AddCompany returns the index of the new listing. The refresh comes first so the item
            // exists in the view before it is selected, and the selection change then fills the
            // editor.
            int index = MarketData.AddCompany();
            RefreshLists();
            companylist.SelectedIndex = index;
        }

        private void removecompany_Click(object sender, RoutedEventArgs e)
        {
            if (companylist.SelectedIndex < 0) return;
            // Because companylist shows the model's own list, its SelectedIndex is also the
            // listing's index in MarketData.
            MarketData.RemoveCompany(companylist.SelectedIndex);
            RefreshLists();
        }

        private void addmodifier_Click(object sender, RoutedEventArgs e)
        {
            int index = MarketData.AddModifier();
            RefreshLists();
            modifierlist.SelectedIndex = index;
        }

        private void removemodifier_Click(object sender, RoutedEventArgs e)
        {
            if (modifierlist.SelectedItem == null) return;
            // Modifiers are removed by reference, while companies are removed by index.
            MarketData.RemoveModifier((MarketData.ModifierListing)modifierlist.SelectedItem);
            RefreshLists();
        }

        private void simulator_Click(object sender, RoutedEventArgs e)
        {
            new Simulator(this);
        }

        private void companylist_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FillCompany();
        }

        private void modifierlist_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FillModifier();
        }

        private void FillCompany()
        {
            // IsEnabled is set before the null check, so an empty selection greys out the editor
            // but leaves the last values in its boxes.
            companyeditor.IsEnabled = company != null;
            FillCompanyLists();
            if (company == null) return;
            coname.Text = company.Name;
            cotag.Text = company.ShortTag;
            coenum.Text = company.EnumString;
            coauto.IsChecked = company.bAutoGenEnum;
            coonline.IsChecked = company.bOnline;
            cocomment.Text = company.comment;
            // Numbers are written with the current culture's format, and ReadFloat parses with
            // float.TryParse, which also uses the current culture, so an unchanged box reads back
            // as the same value.
            cobull.Text = company.bullishness.ToString();
            cobear.Text = company.bearishness.ToString();
            coceiling.Text = company.ceiling.ToString();
            cofloor.Text = company.floor.ToString();
            costepcap.Text = company.stepcap.ToString();
            conoise.Text = company.noisiness.ToString();
            coidv.Text = company.IDV.ToString();
            coiphv.Text = company.IPHV.ToString();
            coisav.Text = company.ISAV.ToString();
            coiabs.Text = company.IABS.ToString();
            coifbb.Text = company.IFBB.ToString();
            coicbb.Text = company.ICBB.ToString();
        }

        // The attachments, each with its interpretation, and the competitors of the company.
        private void FillCompanyLists()
        {
            coattached.Items.Clear();
            cocompetitors.Items.Clear();
            if (company == null) return;
            // One index walks both lists, so AttachedModifierInterpretations must be at least as
            // long as AttachedModifiers. For example, Rain attached with interpretation 2 is shown
            // as "Rain (2)".
            for (int i = 0; i < company.AttachedModifiers.Count; ++i)
            {
                coattached.Items.Add(company.AttachedModifiers[i].Name + " (" + company.AttachedModifierInterpretations[i] + ")");
            }
            foreach (MarketData.CompanyListing competitor in company.Competitors)
            {
                cocompetitors.Items.Add(competitor.Name);
            }
        }

        private void FillModifier()
        {
            // As in FillCompany, a missing selection disables the editor and leaves its old
            // contents in place.
            modifiereditor.IsEnabled = modifier != null;
            if (modifier == null) return;
            moname.Text = modifier.Name;
            moenum.Text = modifier.GeneratedEnum;
            moscale.Text = modifier.fApplicationScale.ToString();
            mooverride.Text = modifier.SpStatsEnumOverride;
            moauto.IsChecked = modifier.bAutoGenEnum;
            moshared.IsChecked = modifier.bShared;
            mointerp.IsChecked = modifier.bInterpretation;
            moext.IsChecked = modifier.bExtEnum;
            mofloatprof.IsChecked = modifier.bStatIsFloatProfType;
        }

        // A number that does not parse leaves its field as it was.
        private static void ReadFloat(TextBox box, ref float field)
        {
            float value;
            if (float.TryParse(box.Text, out value)) field = value;
        }

        private void companyapply_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is written unless MarketData accepts the selected listing. MarketDataTests
            // shows that a removed company is rejected.
            if (!MarketData.IsCompanyValid(company)) return;
            company.Name = coname.Text;
            company.ShortTag = cotag.Text;
            company.EnumString = coenum.Text;
            company.bAutoGenEnum = coauto.IsChecked == true;
            company.bOnline = coonline.IsChecked == true;
            // SetComment turns spaces into dashes, so an unchanged comment is not passed again.
            if (cocomment.Text != (company.comment ?? "")) company.SetComment(cocomment.Text);
            ReadFloat(cobull, ref company.bullishness);
            ReadFloat(cobear, ref company.bearishness);
            ReadFloat(coceiling, ref company.ceiling);
            ReadFloat(cofloor, ref company.floor);
            ReadFloat(costepcap, ref company.stepcap);
            ReadFloat(conoise, ref company.noisiness);
            ReadFloat(coidv, ref company.IDV);
            ReadFloat(coiphv, ref company.IPHV);
            ReadFloat(coisav, ref company.ISAV);
            ReadFloat(coiabs, ref company.IABS);
            ReadFloat(coifbb, ref company.IFBB);
            ReadFloat(coicbb, ref company.ICBB);
            // The enum is generated after every field is written, so it uses the new name and auto
            // flag. MarketDataTests shows that it changes EnumString only when bAutoGenEnum is
            // set.
            MarketData.GenerateCompanyEnum(company);
            // RefreshLists refills the editor from the model, so a box whose text did not parse
            // shows the stored number again.
            RefreshLists();
        }

        private void modifierapply_Click(object sender, RoutedEventArgs e)
        {
            if (!MarketData.IsModifierValid(modifier)) return;
            modifier.Name = moname.Text;
            modifier.GeneratedEnum = moenum.Text;
            ReadFloat(moscale, ref modifier.fApplicationScale);
            modifier.SpStatsEnumOverride = mooverride.Text;
            modifier.bAutoGenEnum = moauto.IsChecked == true;
            modifier.bShared = moshared.IsChecked == true;
            modifier.bInterpretation = mointerp.IsChecked == true;
            modifier.bExtEnum = moext.IsChecked == true;
            modifier.bStatIsFloatProfType = mofloatprof.IsChecked == true;
            MarketData.GenerateModifierEnum(modifier);
            RefreshLists();
        }

        // Attachments and their interpretations are parallel lists, changed together.
        private void attach_Click(object sender, RoutedEventArgs e)
        {
            // This reads modifierlist directly, just as the modifier property does: the modifier
            // selected in the right-hand list is the one attached.
            MarketData.ModifierListing selected = modifierlist.SelectedItem as MarketData.ModifierListing;
            if (!MarketData.IsCompanyValid(company) || selected == null) return;
            company.AttachedModifiers.Add(selected);
            // The interpretation is the row index picked in cointerp. With nothing picked, -1 is
            // stored.
            company.AttachedModifierInterpretations.Add(cointerp.SelectedIndex);
            // Only this company's two lists changed, so just those are refilled; the company and
            // modifier lists stay as they are.
            FillCompanyLists();
        }

        private void detach_Click(object sender, RoutedEventArgs e)
        {
            int index = coattached.SelectedIndex;
            if (!MarketData.IsCompanyValid(company) || index < 0) return;
            // coattached rows follow the order of AttachedModifiers, so one row index removes the
            // matching entry from both parallel lists.
            company.AttachedModifiers.RemoveAt(index);
            company.AttachedModifierInterpretations.RemoveAt(index);
            FillCompanyLists();
        }

        private void addcompetitor_Click(object sender, RoutedEventArgs e)
        {
            MarketData.CompanyListing selected = cocompetitorpick.SelectedItem as MarketData.CompanyListing;
            if (!MarketData.IsCompanyValid(company) || selected == null) return;
            // The picker offers every company in MarketData, and each addition is appended to the
            // end of Competitors.
            company.Competitors.Add(selected);
            FillCompanyLists();
        }

        private void removecompetitor_Click(object sender, RoutedEventArgs e)
        {
            int index = cocompetitors.SelectedIndex;
            if (!MarketData.IsCompanyValid(company) || index < 0) return;
            // cocompetitors rows follow the order of Competitors, so the selected row index is the
            // entry to remove.
            company.Competitors.RemoveAt(index);
            FillCompanyLists();
        }
    }
}
