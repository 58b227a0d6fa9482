/*
 * Shows a modal list of units for one unit category and, on OK, hands the chosen unit back to the
 * page that opened it. The constructor fills the list at once, with labels translated through the
 * app resources for the given culture name. Tapping a row only records the choice; the OK button
 * sends it on and then closes the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Fertilizer_mixer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UnitSelect : ContentPage
    {
        private UnitType UnitType;
        private UnitsClass units = new UnitsClass();
        private Object Owner;
        private Units unit;
        readonly System.Resources.ResourceManager ResourceManager;
        System.Globalization.CultureInfo clinfo;
        /// <summary>
        /// cul must be a culture name that CultureInfo accepts. InitializeComponent runs first so
        /// that the unitSelect list exists before CreateUnitList fills it.
        /// </summary>
        public UnitSelect(UnitType unittype, Object owner, string cul)
        {
            InitializeComponent();
            Owner = owner;
            UnitType = unittype;
            ResourceManager = new System.Resources.ResourceManager(typeof(Resources.AppResources));
            clinfo = new System.Globalization.CultureInfo(cul);
            CreateUnitList();
        }
        private void CreateUnitList()
        {
            List<Units> a = new List<Units>();
            // If UnitType matches none of these branches, the list stays empty and no rows are
            // shown.
            if (UnitType == UnitType.Weight)
            {
                a = units.GetWeightUnits();
            }
            else if (UnitType == UnitType.Quanitity)
            {
                a = units.GetQuanUnits();
            }
            else if (UnitType == UnitType.All)
            {
                a = units.GetAllUnits();
            }
            for (int i = 0; i < a.Count; i++)
            {
                if (clinfo != null)
                {
                    // Each label is the localized Name followed by ShortName in brackets, for
                    // example "<localized name> (kg)".
                    a[i].DisplayName = ResourceManager.GetString(a[i].Name, clinfo) + " (" + a[i].ShortName + ")";
                }
                else
                {
                    a[i].DisplayName = a[i].Name + " (" + a[i].ShortName + ")";
                }
            }
            unitSelect.ItemsSource = a;
        }
        private void unitSelect_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // The choice is only stored here and changes with each tap; nothing is sent back until
            // OK is pressed.
            unit = (Units)unitSelect.SelectedItem;
        }

        private void closeBtn_Clicked(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }

        private void okBtn_Clicked(object sender, EventArgs e)
        {
            // If no row was selected, nothing is passed back. For the Weight and Quanitity types,
            // OK only closes the page.
            if (unit != null)
            {
                if (UnitType == UnitType.All)
                {
                    (Owner as MainPage).UpdateAllUnit(unit);
                }
            }
            // The page closes whether or not a unit was passed on, which matches what closeBtn
            // does.
            Navigation.PopModalAsync();
        }
    }
}
