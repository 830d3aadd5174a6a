/*
 * Lists tab-initializer names in a searchable list box and, on Open, opens a tab in the host
 * MainForm for each selected name. The constructor fills and sorts TabsCollection before
 * InitializeComponent, so lbTabs binds to the sorted list. The search box filters that list and
 * gets focus whenever the window is activated. btnOpen_Click maps each selected string to a
 * MainForm method through a string switch, prefixes the handled entry with '+', rebinds lbTabs and
 * closes the window. MainWindow has to be set by whoever creates the window before Open is
 * pressed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Configuration;
using System.Windows;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors.Settings;

namespace Velvotra.Client.Operator.WPF.Tools.DegugTools
{
    public partial class Wnd_ClientOperatorTabsManager : DXWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Each entry is matched verbatim, parentheses and semicolon included, by the switch in
        /// btnOpen_Click. Renaming an entry here needs the same change to its case label.
        /// </summary>
        public List<string> TabsCollection { get; set; }
        /// <summary>
        /// Must be assigned before Open is clicked, because every matched case calls straight into
        /// it.
        /// </summary>
        public MainForm MainWindow { get; set; }
        
        public Wnd_ClientOperatorTabsManager()
        {
            // The blank lines only group entries in the source. Their order here does not matter,
            // since Sort reorders the whole list right after.
            TabsCollection = new List<string>
            {
                "InitializeMailWpfTab();",
                "InitializeLimitsListWpfTab();",
                "InitializeLimitTab();",
                "InitializeCoopCompTemplatesTab();",
                "InitializePlanTab();",
                "InitializeOrderListWpfTab();",
                "InitializeCompetitionFormationTab();",
                "InitializeCompetitionFormationWpfTab();",
                "InitializeCompetitionListWpfTab();",
                "InitializeDocTemplatesTab();",
                "InitializeQuotationQueriesTab();",
                "InitializeDocumentListTab();",

                "InitializeCompetitionDocumentsDirWpfTab();",
                "InitializeOrderDocumentLitsTab();",
                "InitializeOrderDocumentLitsTabWPF();",
                "InitializeQuotationQueryRegisterTab();",
                "InitializeContractsListTab();",
                "InitializeContractsDirectoryWPFTab();",

                "InitializeDogovorListTab();",
                "InitializeDogovorQualifiersTab();",
                "InitializeComplainListWpfTab();",
                "InitializePublicDiscussionsTab();",
                "InitializeAnalyticsTab();",
                "InitializePurchasePlanTab();",
                "InitializeReportTemplatesWpfTab();",
                "InitializeCustomerNotificationsTab();",
                "InitializeRationingTab();",
                "InitializeSessionTab();",
                "InitializePreliminaryOrderTab();"
            };
            // Sorted in place before InitializeComponent, so the list box binding reads the
            // alphabetical order on its first pass. List<string>.Sort compares strings by the
            // current culture.
            TabsCollection.Sort();
            // This creates lbTabs and searchControl from the XAML. The Activated handler and both
            // button handlers below reach those controls by name, so they rely on this call having
            // run.
            InitializeComponent();
            // Activated fires on every activation, so focus goes back to the search box each time
            // the window comes forward. The search box filters lbTabs through its FilterCriteria
            // binding.
            this.Activated += Wnd_ClientOperatorTabsManager_Activated;
        }

        /// <summary>
        /// This handler runs on every activation, not only the first. A user who switches away and
        /// back therefore finds the caret in the search box again.
        /// </summary>
        private void Wnd_ClientOperatorTabsManager_Activated(object sender, EventArgs e)
        {
            searchControl.Focus();
        }


        /// <summary>
        /// Selected items are visited in the order lbTabs reports them, so that is also the order
        /// in which the tabs are opened. Each selected string is compared as a whole against the
        /// case labels below.
        /// </summary>
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            // Each selected entry is opened and then marked. The list is rebound only once, after
            // the loop.
            foreach (string item in lbTabs.SelectedItems)
            {
                // The C# string switch compares ordinally and is case-sensitive, with no trimming.
                // A string with no matching label falls through without any call, because there is
                // no default branch. It still gets the '+' mark afterwards if it is in
                // TabsCollection.
                switch (item)
                {
                    // Every branch calls straight into MainWindow, so each tab is built by the
                    // host form. None of them is built by this window.
                    case "InitializeAnalyticsTab();":
                        MainWindow.InitializeAnalyticsTab();
                        break;
                    case "InitializePurchasePlanTab();":
                        MainWindow.InitializePurchasePlanTab();
                        break;
                    case "InitializeReportTemplatesWpfTab();":
                        MainWindow.InitializeReportTemplatesWpfTab();
                        break;
                    case "InitializeMailWpfTab();":
                        MainWindow.InitializeMailWpfTab();
                        break;
                        
                    case "InitializeLimitsListWpfTab();":
                        MainWindow.InitializeLimitsListWpfTab();
                        break;
                        
                    case "InitializeCoopCompTemplatesTab();":
                        MainWindow.InitializeCoopCompTemplatesTab();
                        break;
                    
                    case "InitializePlanTab();":
                        MainWindow.InitializePlanTab();
                        break;
                    
                    
                    case "InitializeOrderListWpfTab();":
                        MainWindow.InitializeOrderListWpfTab();
                        break;
                    
                    
                    
                    case "InitializeCompetitionFormationWpfTab();":
                        MainWindow.InitializeCompetitionFormationWpfTab();
                        break;
                    case "InitializeCompetitionListWpfTab();":
                        MainWindow.InitializeCompetitionListWpfTab();
                        break;
                    case "InitializeZMOCompetitionListWpfTab();":
                        MainWindow.InitializeZMOCompetitionListWpfTab();
                        break;
                    
                    case "InitializeDocTemplatesTab();":
                        MainWindow.InitializeDocTemplatesTab();
                        break;
                    case "InitializeQuotationQueriesTab();":
                        MainWindow.InitializeQuotationQueriesTab();
                        break;
                    
                    case "InitializeCompetitionDocumentsDirWpfTab();":
                        MainWindow.InitializeCompetitionDocumentsDirWpfTab();
                        break;
                    
                    // The label keeps the list entry's spelling "Lits", while the method it calls
                    // is spelled "List". The label has to follow the list entry, because the
                    // switch compares against that text.
                    case "InitializeOrderDocumentLitsTabWPF();":
                        MainWindow.InitializeOrderDocumentListTabWPF();
                        break;
                    
                    
                    case "InitializeQuotationQueryRegisterTab();":
                        MainWindow.InitializeQuotationQueryRegisterTab();
                        break;
                    
                    
                    case "InitializeContractsDirectoryWPFTab();":
                        MainWindow.InitializeContractsDirectoryWPFTab();
                        break;
                    
                    case "InitializeDogovorListTab();":
                        MainWindow.InitializeDogovorListTab();
                        break;
                    
                    case "InitializeDogovorQualifiersTab();":
                        MainWindow.InitializeDogovorQualifiersTab();
                        break;
                    
                    case "InitializeComplainListWpfTab();":
                        MainWindow.InitializeComplainListWpfTab();
                        break;
                    
                    case "InitializePublicDiscussionsTab();":
                        MainWindow.InitializePublicDiscussionsTab();
                        break;
                    
                    

                    case "InitializeReportTemplatesWpfTab()":
                        MainWindow.InitializeReportTemplatesWpfTab();
                        break;
                    
                    case "InitializeCustomerNotificationsTab();":
                        MainWindow.InitializeCustomerNotificationsTab();
                        break;
                    
                    case "InitializeRationingTab();":
                        MainWindow.InitializeRationingTab();
                        break;
                    

                    case "InitializeSessionTab();":
                        MainWindow.InitializeSessionTab();
                        break;
                    

                    case "InitializePreliminaryOrderTab();":
                        MainWindow.InitializePreliminaryOrderTab();
                        break;

                    case "InitializeCustomerReportsTab();":
                        MainWindow.InitializeCustomerReportsTab();
                        break;
                    
                    case "InitializeRequestQuotationsTab();":
                        MainWindow.InitializeRequestQuotationsTab();
                        break;
                }
                // IndexOf returns -1 for a string not in the list. A found entry gets a '+'
                // prefix, e.g. 'InitializePlanTab();' becomes '+InitializePlanTab();', which no
                // case label matches any more.
                int i = TabsCollection.IndexOf(item);
                // IndexOf returns the first match only. If the same string ever appeared twice in
                // the list, just the earlier copy would be marked. Example: selecting
                // "InitializeSessionTab();" at index 27 rewrites only index 27.
                if (i >= 0 && i < TabsCollection.Count)
                {
                    // This writes into the same List object that the TabsCollection property
                    // exposes. Any other holder of that reference sees the '+' entries, and a
                    // second Open on a marked entry finds no matching label.
                    TabsCollection[i] = "+" + TabsCollection[i];
                }
            }
            // A plain List raises no change notifications, and assigning the same reference again
            // would not refresh the list box. Clearing to null first makes lbTabs re-read the '+'
            // marks.
            lbTabs.ItemsSource = null;
            lbTabs.ItemsSource = TabsCollection;
            // The window closes right after opening the tabs. The tabs themselves live in
            // MainWindow and stay open after this dialog is gone.
            Close();
        }

        private void btnClose_OnClick(object sender, RoutedEventArgs e)
        {
            // Closes without touching TabsCollection or calling MainWindow, so no tab is opened
            // and nothing is marked.
            Close();
        }

        /// <summary>
        /// Listeners are only notified through OnPropertyChanged below. None of the handlers shown
        /// here call it, so bindings to TabsCollection or MainWindow are not notified when those
        /// properties are reassigned.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The caller must pass the property name explicitly; unlike the request-quotation window,
        /// the parameter has no CallerMemberName default.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
