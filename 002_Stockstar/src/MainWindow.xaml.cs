using System.Windows;
using Microsoft.Win32;

namespace Stockstar
{
    /// <summary>
    /// The editor's main window: the company and modifier lists of MarketData, load and save.
    /// </summary>
    public partial class MainWindow : Window
    {
        private const string DataFilter = "Stockstar data (*.dat)|*.dat|All files (*.*)|*.*";

        public MainWindow()
        {
            InitializeComponent();
            MarketData.Start();
            RefreshLists();
        }

        private void RefreshLists()
        {
            companylist.ItemsSource = null;
            companylist.ItemsSource = MarketData.getCompanyList;
            modifierlist.ItemsSource = null;
            modifierlist.ItemsSource = MarketData.getModifierList;
        }

        private void load_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = DataFilter;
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
        }

        private void addcompany_Click(object sender, RoutedEventArgs e)
        {
            int index = MarketData.AddCompany();
            RefreshLists();
            companylist.SelectedIndex = index;
        }

        private void removecompany_Click(object sender, RoutedEventArgs e)
        {
            if (companylist.SelectedIndex < 0) return;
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
            MarketData.RemoveModifier((MarketData.ModifierListing)modifierlist.SelectedItem);
            RefreshLists();
        }

        private void simulator_Click(object sender, RoutedEventArgs e)
        {
            new Simulator(this);
        }
    }
}
