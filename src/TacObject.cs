/*
 * Wraps a component object with close-button settings, assembly name and type text, and an
 * instance ID taken from a static counter that each construction increments.
 */
using System.Windows.Forms;

namespace DRAVEVIO.Robotics.WinCore.TPAppFwk.Runtime
{
    internal class TacObject
    {
        private object _control;        
        private bool _allowCloseBtn;
        private bool _showCloseBtn;
        private string _assemblyName;  
        private string _controlType;  
        private int _id;

        public TacObject(object control, bool allowCloseBtn, string assemblyName, string type)
        {
            _control = control;                    
            _allowCloseBtn = allowCloseBtn;
            _showCloseBtn = true;            
            _assemblyName = assemblyName;            
            _controlType = type;
            // Pre-increment, so with the counter's starting value the first instance gets 1044,
            // the next 1045, and so on.
            _id = ++_objectIDCounter;
        }

        public object Control
        {
            get { return _control; }
            set { _control = value; }
        }

        #region Public Accessors
        /// <summary>
        /// Shows or Hide close button for Object.
        /// </summary>
        public bool ShowCloseButton
        {
            // Shows only when both flags are true, so a disallowed button stays hidden even after
            // ShowCloseButton is set to true; new instances start with show set to true.
            get { return (_showCloseBtn & _allowCloseBtn); }
            set { _showCloseBtn = value; }
        }

        /// <summary>
        /// Gets or sets if a close button not is allowded for the object.
        /// </summary>
        public bool AllowCloseButton
        {
            get { return _allowCloseBtn; }
            set { _allowCloseBtn = value; }
        }
        public string AssemblyName
        {
            get { return _assemblyName; }
            set { _assemblyName = value; }
        }
        public string ControlType
        {
            get { return _controlType; }
            set { _controlType = value; }
        }
        public int InstanceID
        {
            get { return _id; }
        }
        #endregion // Public Accessors

        public static explicit operator Control(TacObject to)
        {            
            // Yields null when the wrapped object is not a Control.
            return to.Control as Control;
        }        

        private static int _objectIDCounter = 1043; // Start with a Tac like value ;-)
    }
}
