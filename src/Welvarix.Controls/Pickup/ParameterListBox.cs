using System;
using System.Windows.Controls;
using System.Windows.Data;
using Welvarix.FrameBase.Service;

namespace Welvarix.Controls
{
    public delegate void ParameterEventHandle(object sender, ParameterEventArgs e);

    public class ParameterEventArgs : EventArgs
    {
        public ParameterEventArgs(Parameter parameter)
        {
            Parameter = parameter;
        }

        public Parameter Parameter { get; private set; }
    }

    /// <summary>
    /// Editable table of parameters; a row the user adds raises ParameterAdded.
    /// </summary>
    public class ParameterListBox : DataGrid
    {
        private readonly Parameters parameters = new Parameters();

        public event ParameterEventHandle ParameterAdded;

        public ParameterListBox()
        {
            AutoGenerateColumns = false;
            foreach (string name in new[] { "Name", "Direction", "DataType", "DefaultValue" })
                Columns.Add(new DataGridTextColumn { Header = name, Binding = new Binding(name) });
            ItemsSource = parameters;
            InitializingNewItem += (sender, e) =>
            {
                var parameter = (Parameter)e.NewItem;
                parameter.ID = Guid.NewGuid();
                if (ParameterAdded != null)
                    ParameterAdded(this, new ParameterEventArgs(parameter));
            };
        }

        /// <summary>
        /// The live list; callers that change it in place refresh the table (Items.Refresh) when done.
        /// </summary>
        public Parameters Parameters
        {
            get { return parameters; }
        }
    }
}
