/*
 * Maps robot parameters between the Parameters model and the observable
 * GuiParametersBindingItemData rows the grid edits. GetGUIRobotParameters loads the parameters for
 * a path and maps each one to a row. GetGuiParametersBinding maps the rows back and returns the
 * result; ConverterGuiParametersBinding does the same and passes the result to
 * ParametersHelper.SetParameters. In every direction, a null or whitespace-only value is replaced
 * by the default value. The class also hands out new instances of the grid's column filter and
 * drag-data provider.
 */
using System;
using Welvarix.ToolBase.OpenGUI.Core;
using Welvarix.ToolBase.OpenGUI.WpfDesign.Designer.Controls;
using System.Collections.ObjectModel;
using Welvarix.ToolBase.OpenGUI.WpfDesign.Designer.Services;
using Welvarix.FrameBase.Service;
using System.Windows;
using Welvarix.Controls;

namespace Welvarix.ToolBase.OpenGUI.Controls
{
    public class OpenGuiParametersBindingHelper
    {
        public static ObservableCollection<GuiParametersBindingItemData> GetGUIRobotParameters(string path)
        {
            Parameters parameters = ParametersHelper.GetRobotParameters(path);
            ObservableCollection<GuiParametersBindingItemData> coll = new ObservableCollection<GuiParametersBindingItemData>();
            foreach (Parameter p in parameters)
            {
                GuiParametersBindingItemData item = new GuiParametersBindingItemData();

                item.ID = p.ID;
                item.ParameterName = p.Name;
                // Name and ParameterName both come from p.Name, but the reverse mappings read only
                // ParameterName, so edits to Name are not written back.
                item.Name = p.Name;
                item.AccessMode = p.AccessMode;
                // DataType becomes a display string here and is parsed back with
                // FormatDataTypesFromStr, so the two conversions must round-trip.
                item.DataType = DataConvert.ToDataTypeString(p.DataType);
                item.DefaultValue = p.DefaultValue;
                item.Description = p.Description;
                item.Direction = p.Direction;
                item.IsShowInForm = p.IsShowInForm;
                item.IsTemporary = p.IsTemporary;
                // Blank values fall back to the default. For example, Value "  " with DefaultValue
                // "5" gives item.Value "5", and a null Value gives the default too.
                bool hasValue = p.Value != null && p.Value.ToString().Trim() != string.Empty;

                if (!hasValue)
                {
                    item.Value = p.DefaultValue;
                }
                else {
                    item.Value = p.Value;
                }
                item.ParameterMode = p.ParameterMode;
                item.ParameterCode = p.ParameterCode;

                // Rows are added in the order the Parameters enumerate.
                coll.Add(item);
            }
            return coll;
        }

        /// <summary>
        /// Each access returns a new filter, so callers never share one.
        /// </summary>
        public static UIDataGridColumnFilter UIDataGridColumnFilter
        {
            get
            {
                return new GuiParametersDataGridColumnFilter();
            }
        }
        /// <summary>
        /// Each access returns a separate drop-data provider.
        /// </summary>
        public static UIDataGridDropData UIDataGridDropData
        {
            get
            {
                return new GuiUIDataGridDropData();
            }
        }

        public static Parameters GetGuiParametersBinding(ObservableCollection<GuiParametersBindingItemData> list)
        {
            // Parameter order follows the list, and an empty list yields an empty Parameters.
            Parameters parameters = new Parameters();

            // A null list throws NullReferenceException in the foreach.
            foreach (var item in list)
            {
                Parameter p = new Parameter();
                p.ID = item.ID;
                p.Name = item.ParameterName;
                p.AccessMode = item.AccessMode;
                p.DataType = DataConvert.FormatDataTypesFromStr(item.DataType);
                p.DefaultValue = item.DefaultValue;
                p.Description = item.Description;
                p.Direction = item.Direction;
                p.IsShowInForm = item.IsShowInForm;
                p.IsTemporary = item.IsTemporary;
                // A cleared cell falls back to DefaultValue when saving, so a value is empty only
                // if the default is also blank.
                bool hasValue = item.Value != null && item.Value.ToString().Trim() != string.Empty;

                if (!hasValue)
                {
                    p.Value = item.DefaultValue;
                    }
                else {
                    p.Value = item.Value;
                }

                p.ParameterMode = item.ParameterMode;
                p.ParameterCode = item.ParameterCode;
                parameters.Add(p);
            }

            return parameters;

        }
        /// <summary>
        /// Same mapping as GetGuiParametersBinding, except that the result is pushed to
        /// ParametersHelper.SetParameters instead of being returned.
        /// </summary>
        public static void ConverterGuiParametersBinding(ObservableCollection<GuiParametersBindingItemData> list)
        {
            // The collection is built in full before anything is handed on.
            Parameters parameters = new Parameters();

            foreach (var item in list)
            {
                Parameter p = new Parameter();
                p.ID = item.ID;
                p.Name = item.ParameterName;
                p.AccessMode = item.AccessMode;
                p.DataType = DataConvert.FormatDataTypesFromStr(item.DataType);
                p.DefaultValue = item.DefaultValue;
                p.Description = item.Description;
                p.Direction = item.Direction;
                p.IsShowInForm = item.IsShowInForm;
                p.IsTemporary = item.IsTemporary;
                bool hasValue = item.Value != null && item.Value.ToString().Trim() != string.Empty;

                if (!hasValue)
                {
                    p.Value = item.DefaultValue;
                }
                else
                {
                    p.Value = item.Value;
                }
                p.ParameterMode = item.ParameterMode;
                p.ParameterCode = item.ParameterCode;
                parameters.Add(p);
            }
            // An empty list still passes an empty Parameters to SetParameters.
            ParametersHelper.SetParameters(parameters);
        }
    }
}
