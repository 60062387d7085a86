/*
 * Pairs an item's value with its display text and a selectable flag.
 */
namespace WellaRio {
    using System;

    public class ComboBoxItem {
        public Object Value { get; set; }
        public String Text { get; set; }
        public bool Selectable { get; set; }
    }
}
