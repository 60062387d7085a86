/*
 * Properties dialog for an indicator that can optionally let the user swap it for an indicator of
 * another type. The combo box lists the available indicators under two unselectable headers,
 * overlays first and then the rest, with each group sorted by long name. Picking a different type
 * puts a clone into the grid through Indicator, which resets the undo snapshot to that clone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WellaRio.Indicators;
using WellaRio.Properties;

namespace WellaRio
{
    public class StudyProperties : PropertiesWindow
    {
        public StudyProperties( IIndicator indicator, List<IIndicator> availableIndicatorList, bool canChangeIndicator )
            : base( indicator, indicator.ShortName )
        {
            Indicator = indicator;

            if( canChangeIndicator )
            {
                comboBox.Items.Clear();
                // Turning sorting off keeps each header directly above its group.
                comboBox.Sorted = false;

                List<ComboBoxItem> comboboxItems = new List<ComboBoxItem>();

                availableIndicatorList.ForEach( ai => comboboxItems.Add( new ComboBoxItem() { Value = ai, Text = ai.LongName, Selectable = true } ) );

                comboBox.Items.Add( new ComboBoxItem() { Text = Resources.overlayIndicatorsHeader, Selectable = false } );
                comboBox.Items.AddRange( comboboxItems.Where( ci => ( ci.Value as IIndicator ).IsOverlay ).OrderBy( ci => ci.Text ).ToArray() );
                comboBox.Items.Add( new ComboBoxItem() { Text = Resources.discreteIndicatorsHeader, Selectable = false } );
                comboBox.Items.AddRange( comboboxItems.Where( ci => !( ci.Value as IIndicator ).IsOverlay ).OrderBy( ci => ci.Text ).ToArray() );

                comboBox.ValueMember = "Value";
                comboBox.DisplayMember = "Text";

                ComboBoxItem cItem = comboBox.Items.Cast<ComboBoxItem>().Where( i => i.Text == indicator.LongName ).FirstOrDefault();

                // Selects the entry whose long name matches the current indicator, or else the
                // first selectable one. This runs before the handler below is attached, so it does
                // not replace the indicator.
                comboBox.SelectedIndex = cItem != null
                    ? comboBox.Items.IndexOf( cItem )
                    : comboBox.Items.IndexOf( comboBox.Items.Cast<ComboBoxItem>().Where( i => i.Selectable ).First() );

                comboBox.Enabled = true;

                comboBox.SelectedIndexChanged += delegate ( object sender, EventArgs e )
                {
                    // A header was chosen, so move to the next item, wrapping to 0. Setting
                    // SelectedIndex raises this handler again, so landing on index 0, the overlay
                    // header, steps on to index 1.
                    if( comboBox.SelectedItem != null && comboBox.SelectedItem is ComboBoxItem && !( comboBox.SelectedItem as ComboBoxItem ).Selectable )
                    {
                        int index = comboBox.SelectedIndex + 1;

                        if( index >= comboBox.Items.Count )
                        {
                            index = 0;
                        }

                        comboBox.SelectedIndex = index;
                    }
                    else if( ( comboBox.SelectedItem as ComboBoxItem ).Value.GetType() != Indicator.GetType() )
                    {
                        // The list entry is cloned, so edits in the grid never touch the instances
                        // in availableIndicatorList; choosing an entry of the same type as the
                        // current one keeps the current object.
                        Indicator = ( (IIndicator)( comboBox.SelectedItem as ComboBoxItem ).Value ).Clone();
                    }
                };
            }
        }

        public IIndicator Indicator
        {
            get
            {
                return (IIndicator)Object;
            }
            set
            {
                Object = value;
            }
        }

        protected override void okButton_Click( object sender, EventArgs e )
        {
            DialogResult = DialogResult.OK;
        }

        protected override void cancelButton_Click( object sender, EventArgs e )
        {
            Undo.Undo();
            DialogResult = DialogResult.Cancel;
        }
    }
}
