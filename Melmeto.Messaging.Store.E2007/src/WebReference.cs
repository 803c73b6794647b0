namespace Melmeto.Messaging.Store.E2007 {
    using System.Xml.Serialization;
    
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="CategoryList.xsd")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="CategoryList.xsd", IsNullable=false)]
    public class categories {
        
        private categoriesCategory[] categoryField;
        
        private string defaultField;
        
        private string lastSavedSessionField;
        
        private string lastSavedTimeField;
        
        [System.Xml.Serialization.XmlElementAttribute("category")]
        public categoriesCategory[] category {
            get {
                return this.categoryField;
            }
            set {
                this.categoryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string @default {
            get {
                return this.defaultField;
            }
            set {
                this.defaultField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string lastSavedSession {
            get {
                return this.lastSavedSessionField;
            }
            set {
                this.lastSavedSessionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string lastSavedTime {
            get {
                return this.lastSavedTimeField;
            }
            set {
                this.lastSavedTimeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public Microsoft.Exchange.WebServices.Data.Item DataStorage { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="CategoryList.xsd")]
    public class categoriesCategory {
        
        private string nameField;
        
        private string colorField;
        
        private string keyboardShortcutField;
        
        private string usageCountField;
        
        private string lastTimeUsedNotesField;
        
        private string lastTimeUsedJournalField;
        
        private string lastTimeUsedContactsField;
        
        private string lastTimeUsedTasksField;
        
        private string lastTimeUsedCalendarField;
        
        private string lastTimeUsedMailField;
        
        private string lastTimeUsedField;
        
        private string lastSessionUsedField;
        
        private string guidField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string color {
            get {
                return this.colorField;
            }
            set {
                this.colorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string keyboardShortcut {
            get {
                return this.keyboardShortcutField;
            }
            set {
                this.keyboardShortcutField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string usageCount {
            get {
                return this.usageCountField;
            }
            set {
                this.usageCountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string lastTimeUsedNotes {
            get {
                return this.lastTimeUsedNotesField;
            }
            set {
                this.lastTimeUsedNotesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string lastTimeUsedJournal {
            get {
                return this.lastTimeUsedJournalField;
            }
            set {
                this.lastTimeUsedJournalField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string lastTimeUsedContacts {
            get {
                return this.lastTimeUsedContactsField;
            }
            set {
                this.lastTimeUsedContactsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string lastTimeUsedTasks {
            get {
                return this.lastTimeUsedTasksField;
            }
            set {
                this.lastTimeUsedTasksField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string lastTimeUsedCalendar {
            get {
                return this.lastTimeUsedCalendarField;
            }
            set {
                this.lastTimeUsedCalendarField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string lastTimeUsedMail {
            get {
                return this.lastTimeUsedMailField;
            }
            set {
                this.lastTimeUsedMailField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string lastTimeUsed {
            get {
                return this.lastTimeUsedField;
            }
            set {
                this.lastTimeUsedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string lastSessionUsed {
            get {
                return this.lastSessionUsedField;
            }
            set {
                this.lastSessionUsedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string guid {
            get {
                return this.guidField;
            }
            set {
                this.guidField = value;
            }
        }
    }
}
