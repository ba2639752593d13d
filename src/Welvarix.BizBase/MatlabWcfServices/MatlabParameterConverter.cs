/*
 * Converts the application's generic parameter lists into MATLAB inputs, and converts MATLAB
 * results back into parameter values. First, ConverterParametersToMatlab turns each parameter into
 * a MATLAB parameter with a per-direction order, an array kind and a row and column count read
 * from its text value. Next, one of the two ConverterMatlabParametersToMWArray overloads splits
 * inputs from outputs into a MatlabMWArray. The first overload builds an argument array for a
 * compiled MATLAB call; the second writes each input into the base workspace of a MATLAB
 * Automation engine. After the call, the matching ConverterOutput method formats each result as
 * "|"-separated rows of ","-separated cells and stores it on the output parameter whose ID is
 * mapped from its order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Welvarix.FrameBase.Service;
using Welvarix.FrameBase.Utility;
using MLApp;
using MathWorks.MATLAB.NET.Arrays;
using Welvarix.FrameBase.Logging;

namespace Welvarix.BizBase.MatlabWcfServices
{
    /// <summary>
    /// Holds no state of its own: every method is static, and a call's state travels in the
    /// MatlabMWArray it builds and in the parameter objects it updates.
    /// </summary>
    public class MatlabParameterConverter
    {
        #region Const
        /// <summary>
        /// Matched by value against MatlabParameter.MatlabType in the switch statements.
        /// SwitchTypeValue assigns one of these two for each data type it knows, and an input with
        /// any other value is left out of the built arrays.
        /// </summary>
        public const string MWCellArray = "MathWorks.MATLAB.NET.Arrays.MWCellArray";
        public const string MWNumericArray = "MathWorks.MATLAB.NET.Arrays.MWNumericArray";
        #endregion

        #region Method
        /// <summary>
        /// Filters the list twice, so a parameter whose direction is neither Input nor Output ends
        /// up in neither list. The counts and lists must be set before SetMatlabMWArray runs,
        /// because it sizes its arrays from InputParaInfoNumber and places each input by its Order.
        /// </summary>
        public static MatlabMWArray ConverterMatlabParametersToMWArray(Welvarix.BizBase.MatlabRobotProxy.MatlabParameters mpParas)
        {
            MatlabMWArray mmwa = new MatlabMWArray();
            List<Welvarix.BizBase.MatlabRobotProxy.MatlabParameter> mpInptutParas = mpParas.FindAll(pp => pp.Direction == ParameterDirection.Input);
            List<Welvarix.BizBase.MatlabRobotProxy.MatlabParameter> mpOutputParas = mpParas.FindAll(pp => pp.Direction == ParameterDirection.Output);

            mmwa.InputParaInfoNumber = mpInptutParas.Count;
            mmwa.OutputParaInfoNumber = mpOutputParas.Count;

            mmwa.InputputParaInfos = mpInptutParas;
            mmwa.OutputParaInfos = mpOutputParas;

            SetMatlabMWArray(mmwa);

            return mmwa;
        }

        /// <summary>
        /// Does the same split as the other overload but sends the inputs to the Automation engine
        /// instead. The engine must already be usable, since each input is written into its base
        /// workspace during this call.
        /// </summary>
        public static MatlabMWArray ConverterMatlabParametersToMWArray(Welvarix.BizBase.MatlabRobotProxy.MatlabParameters mpParas, MLAppClass matlab)
        {
            MatlabMWArray mmwa = new MatlabMWArray();
            List<Welvarix.BizBase.MatlabRobotProxy.MatlabParameter> mpInptutParas = mpParas.FindAll(pp => pp.Direction == ParameterDirection.Input);
            List<Welvarix.BizBase.MatlabRobotProxy.MatlabParameter> mpOutputParas = mpParas.FindAll(pp => pp.Direction == ParameterDirection.Output);

            mmwa.InputParaInfoNumber = mpInptutParas.Count;
            mmwa.OutputParaInfoNumber = mpOutputParas.Count;

            mmwa.InputputParaInfos = mpInptutParas;
            mmwa.OutputParaInfos = mpOutputParas;
            SetMatlabValueMWArray(mmwa, matlab);
            return mmwa;
        }

        /// <summary>
        /// Expects outPutMWArray in output order, so element i is looked up in OutputParaInfoDic
        /// under key i; an index with no key throws KeyNotFoundException. Each result must be
        /// two-dimensional, because GetLength(1) is read.
        /// </summary>
        public static void ConverterOutputMWArrayToMatlabParameters(Parameters outParas,
                                                                    MatlabMWArray mmwa,
                                                                    MWArray[] outPutMWArray)
        {
            for (int i = 0; i < outPutMWArray.Length; i++)
            {
                // Cells holding text come back as char[,]. Any other element is unboxed as double,
                // which throws InvalidCastException for other element types.
                Array outPutArray = outPutMWArray[i].ToArray();
                Guid guid = mmwa.OutputParaInfoDic[i];

                #region Format Parameter
                int arryRow = outPutArray.GetLength(0);
                int arryColumn = outPutArray.GetLength(1);

                StringBuilder sbRows = new StringBuilder();
                for (int r = 0; r < arryRow; r++)
                {
                    StringBuilder sbColumns = new StringBuilder();
                    for (int c = 0; c < arryColumn; c++)
                    {
                        object columnObject = outPutArray.GetValue(r, c);
                        if (columnObject.GetType() == typeof(char[,]))
                        {
                            char[,] charArry = (char[,])columnObject;
                            string tempvalue = string.Empty;
                            // Text is rebuilt from row 0 of the char matrix, one character per
                            // index.
                            for (int ch = 0; ch < charArry.Length; ch++)
                            {
                                tempvalue += charArry[0, ch];
                            }
                            sbColumns.Append(tempvalue);
                            sbColumns.Append(",");
                        }
                        else
                        {
                            double tempvalue = (double)columnObject;
                            // Written with the current culture's number format, so the decimal
                            // separator depends on the machine.
                            sbColumns.Append(tempvalue.ToString());
                            sbColumns.Append(",");
                        }

                    }
                    // Example: a 2-by-2 result [1 2; 3 4] gives the rows "1,2" and "3,4", and the
                    // final trim joins them as "1,2|3,4", the same layout the input parsers read.
                    // TrimEnd removes every trailing comma, so empty text cells at the end of a
                    // row also drop out.
                    sbRows.Append(sbColumns.ToString().TrimEnd(",".ToCharArray()));
                    sbRows.Append("|");
                }
                #endregion

                string matlabparameter = sbRows.ToString().TrimEnd("|".ToCharArray());
                // An output whose ID is not in outParas is skipped without notice; a match gets
                // the text in both Value and DefaultValue.
                var p = outParas.Find(pp => pp.ID == guid);
                if (p != null)
                {
                    p.Value = matlabparameter;
                    p.DefaultValue = matlabparameter;
                }
            }
        }

        /// <summary>
        /// Reads each output by name from the engine's base workspace, so the MATLAB code run
        /// beforehand must leave every output in a variable named like its parameter. Entry i of
        /// OutputParaInfos is paired with OutputParaInfoDic[i], which links list position to Order.
        /// The two agree when orders run 0, 1, 2 in list order, as ConverterParametersToMatlab
        /// assigns them.
        /// </summary>
        public static void ConverterOutputMatlabEngToParameters(Parameters outParas,
                                                                MatlabMWArray mmwa, MLAppClass matlab)
        {
            for (int i = 0; i < mmwa.OutputParaInfos.Count; i++)
            {
                var p = mmwa.OutputParaInfos[i];
                object value = null;
                try
                {
                    matlab.GetWorkspaceData(p.Name, "base", out value);
                }
                catch
                {
                    // Any failure reading a variable ends the whole conversion, and the caller
                    // gets no error. Outputs already processed keep their new values, and later
                    // ones stay as they were.
                    return;
                }

                #region Format Parameter
                StringBuilder sbRows = new StringBuilder();
                Guid guid = mmwa.OutputParaInfoDic[i];

                string matlabparameter = string.Empty;
                // The engine returns a real scalar as a plain double, text as a string and anything
                // larger as a 2-D System.Array. Only an array goes through the row and column
                // formatting.
                if (value is System.Array)
                {
                    System.Array array = value as System.Array;
                    int arryRow = array.GetLength(0);
                    int arryColumn = array.GetLength(1);
                    for (int r = 0; r < arryRow; r++)
                    {
                        StringBuilder sbColumns = new StringBuilder();
                        for (int c = 0; c < arryColumn; c++)
                        {
                            object columnObject = array.GetValue(r, c);
                            // Text elements are copied as they are. Anything else is unboxed as
                            // double and written in the current culture's number format.
                            if (columnObject.GetType() == typeof(string))
                            {
                                sbColumns.Append(columnObject.ToString());
                                sbColumns.Append(",");
                            }
                            else
                            {
                                double tempvalue = (double)columnObject;
                                sbColumns.Append(tempvalue.ToString());
                                sbColumns.Append(",");
                            }
                        }
                        sbRows.Append(sbColumns.ToString().TrimEnd(",".ToCharArray()));
                        sbRows.Append("|");
                    }
                    matlabparameter = sbRows.ToString().TrimEnd("|".ToCharArray());
                }
                else
                {
                    // A scalar or string is stored through its ToString; for example, 3.5 gives
                    // "3.5" under a culture that uses a dot.
                    matlabparameter = value.ToString();
                }
                #endregion

                var outp = outParas.Find(pp => pp.ID == guid);
                if (outp != null)
                {
                    outp.Value = matlabparameter;
                    outp.DefaultValue = matlabparameter;
                }
            }
        }

        /// <summary>
        /// Builds the argument list for a compiled MATLAB call. Slot 0 holds the output count typed
        /// as int, and the input with Order k goes in slot k + 1, with its array type in the
        /// matching slot of the type array. Orders must run from 0 to InputParaInfoNumber - 1, or a
        /// slot is out of range. An input with an unrecognised MatlabType leaves its slots null.
        /// </summary>
        private static void SetMatlabMWArray(MatlabMWArray mmw)
        {
            Type[] mwArrayType = new Type[mmw.InputParaInfoNumber + 1];
            mwArrayType[0] = typeof(int);

            object[] mwArray = new object[mmw.InputParaInfoNumber + 1];
            mwArray[0] = mmw.OutputParaInfoNumber;

            for (int i = 0; i < mmw.InputputParaInfos.Count; i++)
            {
                var p = mmw.InputputParaInfos[i];
                switch (p.MatlabType)
                {
                    case MWCellArray:
                        {
                            {
                                mwArrayType[p.Order + 1] = typeof(MathWorks.MATLAB.NET.Arrays.MWCellArray);
                                // MWCellArray indexes from 1, hence [1, 1] and the +1 offsets
                                // below.
                                MathWorks.MATLAB.NET.Arrays.MWCellArray cc = new MathWorks.MATLAB.NET.Arrays.MWCellArray(p.InputValueRow, p.InputValueColumn);
                                // SwitchTypeValue sizes an empty value as 1 by 0; this branch
                                // stores the text "0" in its place.
                                if (p.InputValueRow == 1 && p.InputValueColumn == 0)
                                {
                                    cc[1, 1] = "0";
                                }
                                else if (p.InputValueRow == 1 && p.InputValueColumn == 1)
                                {
                                    cc[1, 1] = Convert.ToString(p.Value);
                                }
                                else
                                {
                                    // Rows are split on "|" and cells on ","; a blank or
                                    // whitespace-only cell becomes "0". For example, "a,,c|d,e,f"
                                    // sized 2 by 3 fills the first row with a, 0, c. The value
                                    // must have at least InputValueRow rows and InputValueColumn
                                    // cells in each row, or IndexOutOfRangeException is thrown;
                                    // SwitchTypeValue takes the column count from the first row
                                    // only.
                                    string[] values = p.Value.ToString().Split("|".ToCharArray());
                                    for (int rows = 0; rows < p.InputValueRow; rows++)
                                    {
                                        string tempvalue = values[rows];
                                        string[] columns = tempvalue.Split(",".ToCharArray());
                                        for (int c = 0; c < p.InputValueColumn; c++)
                                        {
                                            if (string.IsNullOrEmpty(columns[c].Trim()))
                                            {
                                                cc[rows + 1, c + 1] = "0";
                                            }
                                            else
                                            {
                                                cc[rows + 1, c + 1] = columns[c];
                                            }
                                        }
                                    }
                                }
                                mwArray[p.Order + 1] = cc;
                                break;
                            }
                        }
                    case MWNumericArray:
                        {
                            {
                                mwArrayType[p.Order + 1] = typeof(MathWorks.MATLAB.NET.Arrays.MWNumericArray);
                                double[,] cc = new double[p.InputValueRow, p.InputValueColumn];
                                // An empty value is replaced with a 1-by-1 matrix holding 0.
                                if (p.InputValueRow == 1 && p.InputValueColumn == 0)
                                {
                                    cc = new double[1, 1];
                                    cc[0, 0] = 0;
                                }
                                else if (p.InputValueRow == 1 && p.InputValueColumn == 1)
                                {
                                    cc[0, 0] = Convert.ToDouble(p.Value);
                                }
                                else
                                {
                                    string[] values = p.Value.ToString().Split("|".ToCharArray());
                                    for (int rows = 0; rows < p.InputValueRow; rows++)
                                    {
                                        string tempvalue = values[rows];
                                        string[] columns = tempvalue.Split(",".ToCharArray());
                                        for (int c = 0; c < p.InputValueColumn; c++)
                                        {
                                            if (string.IsNullOrEmpty(columns[c].Trim()))
                                            {
                                                cc[rows, c] = 0;

                                            }
                                            else
                                            {
                                                // Uses the same layout and blank-cell rule as the
                                                // cell case, so "1,,3|4,5,6" gives [1 0 3; 4 5 6].
                                                cc[rows, c] = Convert.ToDouble(columns[c]);
                                            }
                                        }
                                    }
                                }
                                // The cast through Array uses MWNumericArray's conversion from a
                                // .NET array to build the MATLAB matrix.
                                mwArray[p.Order + 1] = (MathWorks.MATLAB.NET.Arrays.MWNumericArray)(Array)cc;
                                break;
                            }
                        }
                    default:
                        break;
                }

            }
            mmw.MatlabMWArrayInputParaInfo = mwArray;
            mmw.MatlabMWArrayParaInputTypeInfo = mwArrayType;
            // Maps each output's Order to its ID; Add throws ArgumentException on a repeated
            // Order. Both ConverterOutput methods look up results here by position.
            mmw.OutputParaInfoDic = new Dictionary<int, Guid>();
            foreach (var p in mmw.OutputParaInfos)
            {
                mmw.OutputParaInfoDic.Add(p.Order, p.ID);
            }
        }

        /// <summary>
        /// Sends inputs to the engine instead of building call arguments. Each input is written as
        /// a .NET 2-D array into the base workspace under the parameter's name. In the object
        /// array, inputs are stored by list position i, with no leading count slot.
        /// </summary>
        private static void SetMatlabValueMWArray(MatlabMWArray mmw, MLAppClass matlab)
        {
            Type[] mwArrayType = new Type[mmw.InputParaInfoNumber];

            object[] mwArray = new object[mmw.InputParaInfoNumber];


            for (int i = 0; i < mmw.InputputParaInfos.Count; i++)
            {
                var p = mmw.InputputParaInfos[i];
                switch (p.MatlabType)
                {
                    case MWCellArray:
                        {
                            {
                                string[,] cc = null;
                                // An empty value becomes a 1-by-1 array holding "0"; a single
                                // value is copied as text.
                                if (p.InputValueRow == 1 && p.InputValueColumn == 0)
                                {
                                    cc = new string[1, 1];
                                    cc[0, 0] = "0";
                                }
                                else if (p.InputValueRow == 1 && p.InputValueColumn == 1)
                                {
                                    cc = new string[1, 1];
                                    cc[0, 0] = Convert.ToString(p.Value);
                                }
                                else
                                {
                                    cc = new string[p.InputValueRow, p.InputValueColumn];
                                    // Uses the same "|" row and "," cell layout as the compiled
                                    // path, with blank cells turned into "0" and the same
                                    // requirement that every row has enough cells.
                                    string[] values = p.Value.ToString().Split("|".ToCharArray());
                                    for (int rows = 0; rows < p.InputValueRow; rows++)
                                    {
                                        string tempvalue = values[rows];
                                        string[] columns = tempvalue.Split(",".ToCharArray());
                                        for (int c = 0; c < p.InputValueColumn; c++)
                                        {
                                            if (string.IsNullOrEmpty(columns[c].Trim()))
                                            {
                                                cc[rows, c] = "0";
                                            }
                                            else
                                            {
                                                cc[rows, c] = columns[c];
                                            }
                                        }
                                    }
                                }
                                mwArray[i] = cc;
                                // Written immediately, so if a later input fails to parse, the
                                // earlier ones are already in the workspace.
                                matlab.PutWorkspaceData(p.Name, "base", cc);
                                break;
                            }
                        }
                    case MWNumericArray:
                        {
                            {
                                double[,] cc = null;
                                if (p.InputValueRow == 1 && p.InputValueColumn == 0)
                                {
                                    cc = new double[1, 1];
                                    cc[0, 0] = 0;
                                }
                                else if (p.InputValueRow == 1 && p.InputValueColumn == 1)
                                {
                                    cc = new double[1, 1];
                                    cc[0, 0] = Convert.ToDouble(p.Value);
                                }
                                else
                                {
                                    cc = new double[p.InputValueRow, p.InputValueColumn];
                                    string[] values = p.Value.ToString().Split("|".ToCharArray());
                                    for (int rows = 0; rows < p.InputValueRow; rows++)
                                    {
                                        string tempvalue = values[rows];
                                        string[] columns = tempvalue.Split(",".ToCharArray());
                                        for (int c = 0; c < p.InputValueColumn; c++)
                                        {
                                            if (string.IsNullOrEmpty(columns[c].Trim()))
                                            {
                                                cc[rows, c] = 0;
                                            }
                                            else
                                            {
                                                cc[rows, c] = Convert.ToDouble(columns[c]);
                                            }
                                        }
                                    }
                                }
                                mwArray[i] = cc;
                                matlab.PutWorkspaceData(p.Name, "base", cc);
                                break;
                            }
                        }
                    default:
                        break;
                }

            }
            mmw.MatlabMWArrayInputParaInfo = mwArray;
            mmw.MatlabMWArrayParaInputTypeInfo = mwArrayType;
            // Built the same way as in SetMatlabMWArray, since both output converters read it.
            mmw.OutputParaInfoDic = new Dictionary<int, Guid>();
            foreach (var p in mmw.OutputParaInfos)
            {
                mmw.OutputParaInfoDic.Add(p.Order, p.ID);
            }
        }
        #endregion

        #region Static Method
        /// <summary>
        /// Inputs and outputs are each numbered from 0 among their own direction. For example,
        /// [in, out, in, out] gives orders 0, 0, 1, 1.
        /// </summary>
        public static Welvarix.BizBase.MatlabRobotProxy.MatlabParameters ConverterParametersToMatlab(Parameters paras)
        {
            Welvarix.BizBase.MatlabRobotProxy.MatlabParameters mpParas = new Welvarix.BizBase.MatlabRobotProxy.MatlabParameters();
            int inputOrder = 0;
            int outputOrder = 0;
            // Every direction other than Input is numbered in the output sequence. The resulting
            // list keeps the order of paras.
            for (int i = 0; i < paras.Count; i++)
            {
                var p = paras[i];
                if (p.Direction == ParameterDirection.Input)
                {
                    var mp = ConverterParameterToMatlab(p, inputOrder);
                    mpParas.Add(mp);
                    inputOrder++;
                }
                else
                {
                    var mp = ConverterParameterToMatlab(p, outputOrder);
                    mpParas.Add(mp);
                    outputOrder++;
                }
            }
            return mpParas;
        }

        public static Welvarix.BizBase.MatlabRobotProxy.MatlabParameter
            ConverterParameterToMatlab(Parameter para, int order)
        {
            // Copies the parameter's fields, puts the caller's order in Order, then fills in the
            // MATLAB type and size from the value.
            Welvarix.BizBase.MatlabRobotProxy.MatlabParameter mp = new Welvarix.BizBase.MatlabRobotProxy.MatlabParameter
            {
                ID = para.ID,
                Direction = para.Direction,
                AccessMode = para.AccessMode,
                Constraint = para.Constraint,
                DataType = para.DataType,
                DefaultValue = para.DefaultValue,
                Description = para.Description,
                IsShowInForm = para.IsShowInForm,
                IsTemporary = para.IsTemporary,
                Name = para.Name,
                Order = order,
                Value = para.Value
            };
            // A null or empty Value falls back to DefaultValue before sizing, so the size matches
            // the value that will actually be sent. For example, Value "" with DefaultValue "1,2"
            // under DoubleArray gives a 1-by-2 array.
            if (mp.Value == null || (mp.Value != null && mp.Value.ToString() == string.Empty))
            {
                mp.Value = mp.DefaultValue;
            }
            SwitchTypeValue(para, mp);

            return mp;
        }

        /// <summary>
        /// Maps the normalised data type name to an array kind and size. Sizes come from counting
        /// separators, not from parsing values. For a type name outside these cases, MatlabType is
        /// not assigned here, and the converters skip that input.
        /// </summary>
        private static void SwitchTypeValue(Parameter para, Welvarix.BizBase.MatlabRobotProxy.MatlabParameter mp)
        {
            switch (DataConvert.FormatDataTypesFromStr(para.DataType))
            {
                case "String":
                    mp.MatlabType = MWCellArray;
                    mp.InputValueRow = 1;
                    if (mp.Value != null && mp.Value.ToString() != string.Empty)
                    {
                        mp.InputValueColumn = 1;
                    }
                    else
                    {
                        mp.InputValueColumn = 0;
                    }
                    mp.InputValueColumn = 1;
                    break;
                // For example, "a,b,c" gives 1 by 3. An empty value gives 1 by 0, which the
                // converters turn into a single "0".
                case "StringArray":
                    mp.MatlabType = MWCellArray;
                    mp.InputValueRow = 1;
                    if (mp.Value != null && mp.Value.ToString() != string.Empty)
                    {
                        mp.InputValueColumn = mp.Value.ToString().Split(",".ToCharArray()).Length;
                    }
                    else
                    {
                        mp.InputValueColumn = 0;
                    }
                    break;
                // The row count is the number of "|" segments, and the column count is the number
                // of cells in the first row only, so "1,2,3|4,5,6" gives 2 by 3.
                case "String2Darray":
                    mp.MatlabType = MWCellArray;
                    if (mp.Value != null && mp.Value.ToString() != string.Empty)
                    {
                        mp.InputValueRow = mp.Value.ToString().Split("|".ToCharArray()).Length;
                        mp.InputValueColumn = mp.Value.ToString().Split("|".ToCharArray())[0].ToString().Split(",".ToCharArray()).Length;
                    }
                    else
                    {
                        // An empty value is sized 1 by 0, which the converters replace with a
                        // single "0".
                        mp.InputValueRow = 1;
                        mp.InputValueColumn = 0;
                    }
                    break;
                // Sized 1 by 1, or 1 by 0 when the value is empty, which the converters send as 0.
                case "Double":
                    mp.MatlabType = MWNumericArray;
                    mp.InputValueRow = 1;
                    if (mp.Value != null && mp.Value.ToString() != string.Empty)
                    {
                        mp.InputValueColumn = 1;
                    }
                    else
                    {
                        mp.InputValueColumn = 0;
                    }
                    break;
                // Counts comma-separated cells, so "1.5,2,3" gives 1 by 3.
                case "DoubleArray":
                    mp.MatlabType = MWNumericArray;
                    mp.InputValueRow = 1;
                    if (mp.Value != null && mp.Value.ToString() != string.Empty)
                    {
                        mp.InputValueColumn = mp.Value.ToString().Split(",".ToCharArray()).Length;
                    }
                    else
                    {
                        mp.InputValueColumn = 0;
                    }
                    break;
                // Sized like String2Darray; an empty value becomes 1 by 0 and is later sent as a
                // single 0.
                case "Double2Darray":
                    mp.MatlabType = MWNumericArray;
                    if (mp.Value != null && mp.Value.ToString() != string.Empty)
                    {
                        mp.InputValueRow = mp.Value.ToString().Split("|".ToCharArray()).Length;
                        mp.InputValueColumn = mp.Value.ToString().Split("|".ToCharArray())[0].ToString().Split(",".ToCharArray()).Length;
                    }
                    else
                    {
                        mp.InputValueRow = 1;
                        mp.InputValueColumn = 0;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Format to Log the Parameters
        /// </summary>
        public static string FormatParameterToLog(Parameters ps)
        {
            // Puts each parameter on its own CRLF-terminated line, with name, type, default and
            // value run together without separators. For example, Name "a", DataType "Double",
            // DefaultValue "1" and Value "2" give "Parameter:aDouble12". A null default or value
            // contributes nothing.
            StringBuilder sb = new StringBuilder();
            foreach (var p in ps)
            {
                string name = p.Name;
                string dtype = p.DataType;
                string defalutvalue = p.DefaultValue == null ? string.Empty : p.DefaultValue.ToString();
                string value = p.Value == null ? string.Empty : p.Value.ToString();
                sb.Append(string.Format("Parameter:{0}{1}{2}{3}", name, dtype, defalutvalue, value));
                sb.Append("\r\n");
            }
            return sb.ToString();
        }
        #endregion
    }


    /// <summary>
    /// Carries one call's state between the converter methods: the input and output lists, their
    /// counts, the built arguments and types, and the order-to-ID map used to place results. Its
    /// properties are plain get and set with no checks.
    /// </summary>
    public class MatlabMWArray
    {
        /// <summary>
        /// Inputs in MATLAB form. On the compiled path, slot 0 is the output count and the input
        /// with Order k sits at k + 1; on the engine path, slot i holds the i-th input.
        /// </summary>
        object[] matlabMWArrayInputParaInfo;
        /// <summary>
        /// Matches the inputs array slot for slot on the compiled path, with slot 0 typed int.
        /// </summary>
        System.Type[] matlabMWArrayParaInputTypeInfo;
        int inputParaInfoNumber;
        int outputParaInfoNumber;
        /// <summary>
        /// The key is an output's Order and the value is its parameter ID; results are placed by
        /// looking up their position here.
        /// </summary>
        Dictionary<int, System.Guid> outputParaInfoDic;
        List<Welvarix.BizBase.MatlabRobotProxy.MatlabParameter> outputParaInfos;
        /// <summary>
        /// Input parameters in the order given, read for Order, MatlabType, sizes and Value.
        /// </summary>
        List<Welvarix.BizBase.MatlabRobotProxy.MatlabParameter> inputputParaInfos;

        public object[] MatlabMWArrayInputParaInfo
        {
            get { return matlabMWArrayInputParaInfo; }
            set { matlabMWArrayInputParaInfo = value; }
        }

        public System.Type[] MatlabMWArrayParaInputTypeInfo
        {
            get { return matlabMWArrayParaInputTypeInfo; }
            set { matlabMWArrayParaInputTypeInfo = value; }
        }

        public int InputParaInfoNumber
        {
            get { return inputParaInfoNumber; }
            set { inputParaInfoNumber = value; }
        }

        public int OutputParaInfoNumber
        {
            get { return outputParaInfoNumber; }
            set { outputParaInfoNumber = value; }
        }

        public Dictionary<int, Guid> OutputParaInfoDic
        {
            get { return outputParaInfoDic; }
            set { outputParaInfoDic = value; }
        }

        public List<Welvarix.BizBase.MatlabRobotProxy.MatlabParameter> OutputParaInfos
        {
            get { return outputParaInfos; }
            set { outputParaInfos = value; }
        }

        public List<Welvarix.BizBase.MatlabRobotProxy.MatlabParameter> InputputParaInfos
        {
            get { return inputputParaInfos; }
            set { inputputParaInfos = value; }
        }
    }

}
