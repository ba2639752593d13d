/*
 * Converts parameter values and type names between modelling parameters, engine parameters and
 * script text, and flattens object arrays into delimited strings. ReplaceParameterValue and
 * SetParameter normalise DataType through GetReplaceDataType and then coerce the value with
 * GetValueByParameterType, which falls back to DefaultValue and to GetNumberInt or GetNumberDouble
 * when plain parsing fails. Two mapping methods translate between the engine's upper-case type
 * names and the canonical ones. ArrayFomatTo3DString first tries to split a three-column table
 * into blocks keyed by its third column and otherwise writes it as a plain 2D string. Every member
 * is static and none keeps state.
 */
using Welvarix.BizBase.Simulation.DriverParameter;
using Welvarix.FrameBase.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;

namespace Welvarix.BizBase.Driver
{
    public class ParameterConverter
    {
        /// <summary>
        /// 参数转换
        /// </summary>
        /// <param name="parameterType">建模的参数类型</param>
        /// <param name="parameterValue">输入值</param>
        /// <param name="parameterDefaultValue">建模中原始值</param>
        /// <param name="outParameterType">输出参数</param>
        /// <returns></returns>
        public static object GetValueByParameterType(string parameterType, object parameterValue, object parameterDefaultValue, out string outParameterType)
        {
            object rtnValue = null;
            outParameterType = "String";
            object paramValue = parameterValue;
            // A null value, or one that is blank after trimming, is replaced by
            // parameterDefaultValue before any type handling; e.g. Value " " with default "12" and
            // type "Int" yields 12.
            if (parameterValue == null || parameterValue.ToString().Trim() == string.Empty)
            {
                paramValue = parameterDefaultValue;
            }
            // Only the exact, case-sensitive names "Int", "String" and "Double" are coerced; names
            // such as "Real", "Boolean" or "IntArray" fall to the default branch.
            switch (parameterType)
            {
                case "Int":
                    if (paramValue == null)
                    {
                        paramValue = 0;
                    }
                   int reInt = 0;
                    // Plain parsing is tried first; on failure GetNumberInt strips stray
                    // characters, so "12px" gives 12 while "3.7" or the out-of-range "99999999999"
                    // gives 0, and outParameterType is "Int" either way.
                    bool isInt = int.TryParse(paramValue.ToString().Trim(), out reInt);
                    if (isInt)
                    {
                        rtnValue = reInt;
                        outParameterType = "Int";
                    }
                    else
                    {
                        rtnValue = GetNumberInt(paramValue.ToString().Trim());
                        outParameterType = "Int";
                    }
                    break;
                case "String":
                    if (paramValue == null)
                    {
                        paramValue = string.Empty;
                    }
                    string rtnString = paramValue.ToString();
                    // Every double-quote character is removed, not only surrounding ones, so say
                    // "hi" becomes say hi and callers that wrap the result in quotes end up with
                    // exactly one pair.
                    if (paramValue.ToString().IndexOf("\"") >= 0 || paramValue.ToString().LastIndexOf("\"") >= 0)
                    {
                        rtnString = paramValue.ToString().Replace("\"", "");
                    }
                    rtnValue = rtnString;
                    outParameterType = "String";
                    break;
                case "Double":
                    if (paramValue == null)
                    {
                        paramValue = 0d;
                    }
                    double reDouble = 0;
                    // double.TryParse here follows the current culture's number format; any
                    // failure falls back to GetNumberDouble.
                    isInt = double.TryParse(paramValue.ToString().Trim(), out reDouble);
                    if (isInt)
                    {
                        rtnValue = reDouble;
                        outParameterType = "Double";
                    }
                    else
                    {
                        // As with Int, "3.5kg" becomes 3.5, and "-2x" becomes -2.
                        rtnValue = GetNumberDouble(paramValue.ToString().Trim());
                        outParameterType = "Double";
                    }
                    break;
                // Unknown type names return the chosen value untouched, null included, and echo
                // the type name back as outParameterType.
                default:
                    rtnValue = paramValue;
                    outParameterType = parameterType;
                    break;
            }
            return rtnValue;
        }

        /// <summary>
        /// 检查文件是否编码过
        /// </summary>
        /// <param name="srcString">输入的文件全路径</param>
        /// <returns>true:未编码,false:已编码</returns>
        public static bool CheckEncode(string srcString)
        {
            int iLenSource = srcString.Length;
            // Each ASCII character is one UTF-8 byte and every other character takes more, so the
            // counts differ exactly when srcString holds a non-ASCII character: "a.txt" gives 5
            // and 5 (false), "é" gives 1 and 2 (true). A null srcString throws.
            int UTF8Length = Encoding.UTF8.GetBytes(srcString).Length;

            bool rtnIsEncode = false;
            //Ascii 码和正常的是一样一样的
            if (iLenSource != UTF8Length)
            {
                rtnIsEncode = true;
            }

            return rtnIsEncode;
        }

        /// <summary>
        /// 转换字符串为double
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static double GetNumberDouble(string str)
        {
            double number = 0.0;
            // Null or empty input returns 0 without touching the regexes.
            if (str != null && str != string.Empty)
            {
                // The class keeps only digits, dots and a leading minus, which removes exponents;
                // "1.2.3" then fails the pattern below and the result stays 0.
                str = Regex.Replace(str, @"(?!^-)[^\d.\d]", "");
                // Text with nothing numeric, such as "abc", cleans to an empty string that matches
                // this pattern but fails TryParse, which sets number to 0.
                if (Regex.IsMatch(str, @"^[+-]?\d*[.]?\d*$"))
                {
                    double.TryParse(str, out number);
                }
            }
            return number;
        }

        /// <summary>
        /// 识别字符串类型
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="str"></param>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public static T GetDataNumberToT<T>(string str, out string dataType)
        {
            // value starts as the input string itself, so a null or empty str comes back as str
            // cast to T, with dataType still "Double".
            object value = str;
            dataType = "Double";
            if (str != null && str != string.Empty)
            {
                // IsNumber picks the branch and TryParse then converts, so "2.5" requested as int
                // passes IsNumber but fails int.TryParse and returns 0 with dataType "Int".
                if (IsNumber(str))
                {
                    if (typeof(double) == typeof(T))
                    {
                        double doubleValue = 0.0;
                        double.TryParse(str, out doubleValue);
                        dataType = "Double";
                        value = doubleValue;
                        return (T)value;
                    }
                    if (typeof(int) == typeof(T))
                    {
                        int intValue = 0;
                        int.TryParse(str, out intValue);
                        dataType = "Int";
                        value = intValue;
                        return (T)value;
                    }
                }
                else
                {
                    // Text that IsNumber rejects yields default(T), e.g. 0 for int or null for
                    // string, with dataType "String".
                    dataType = "String";
                    value = default(T);
                }
            }
            // Besides the null, empty and non-number cases, this return also serves a numeric str
            // when T is neither double nor int: value is still the string, cast to T, and dataType
            // stays "Double".
            return (T)value;
        }
        /// <summary>
        /// 转换字符串类型int,double,string
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string GetDataNumberType(string str)
        {
            // Null or empty input reports "Double", the starting value.
            string result = "Double";
            if (str != null && str != string.Empty)
            {
                if (IsNumber(str))
                {
                    double doubleValue = 0.0;
                    // A number is "Int" when int.TryParse also accepts it and "Double" otherwise:
                    // "12" gives "Int", "12.5" or "3000000000" (beyond int range) gives "Double",
                    // and "-" passes IsNumber but fails double.TryParse and gives "String".
                    if (double.TryParse(str, out doubleValue))
                    {
                        result = "Double";
                        int intValue = 0;
                        if (int.TryParse(str, out intValue))
                        {
                            result = "Int";
                        }
                        else
                        {
                            result = "Double";
                        }
                    }
                    else
                    {
                        result = "String";
                    }
                }
                else
                {
                    result = "String";
                }
            }
            return result;
        }

        /// <summary>
        /// 是否为数值型
        /// </summary>
        /// <param name="strNumber">输入被验证的数据</param>
        /// <returns>true:为数字,false:不是</returns>
        public static bool IsNumber(string strNumber)
        {
            // All four checks must hold: only digits, dots and minus signs; no two dots with only
            // digits between them; likewise no two minus signs; and a match of the real or the
            // integer pattern.
            Regex notNumberReg = new Regex("[^0-9.-]");
            Regex twoDotReg = new Regex("[0-9]*[.][0-9]*[.][0-9]*");
            Regex twoMinusReg = new Regex("[0-9]*[-][0-9]*[-][0-9]*");
            // The real pattern takes a leading minus, dot, minus-dot or digit and must end in a
            // digit, so "-5", ".5", "-.5" and "5.25" pass while "5." and "5-3" fail; the integer
            // pattern also lets a lone "-" through.
            string realNumberRegPattern = @"^([-]|[.]|[-.]|[0-9])[0-9]*[.]*[0-9]+$";
            string intNumberRegPattern = @"^([-]|[0-9])[0-9]*$";
            Regex numberReg = new Regex("(" + realNumberRegPattern + ")|(" + intNumberRegPattern + ")");
            // Whitespace, a plus sign or an exponent such as "1e5" is rejected by the first check;
            // a null argument throws from Regex.IsMatch.
            return !notNumberReg.IsMatch(strNumber) &&
                !twoDotReg.IsMatch(strNumber) &&
                !twoMinusReg.IsMatch(strNumber) &&
                numberReg.IsMatch(strNumber);
        }

        /// <summary>
        /// 转换字符串为Int
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static int GetNumberInt(string str)
        {
            int number = 0;
            // Null or empty input returns 0.
            if (str != null && str != string.Empty)
            {
                // The dot and a leading minus survive the cleaning, so "3.7" fails int.TryParse and
                // returns 0; it is not rounded to 4.
                str = Regex.Replace(str, @"(?!^-)[^\d.\d]", "");
                // With that cleaning "12,000" gives 12000, "+7" gives 7, "a-5" gives 5 because
                // only a minus in first place survives, "-a5" gives -5, and a value beyond the int
                // range fails TryParse and stays 0.
                if (Regex.IsMatch(str, @"^[+-]?\d*[.]?\d*$"))
                {
                    int.TryParse(str, out number);
                }
            }
            return number;
        }
        /// <summary>
        /// 数据类型转换
        /// </summary>
        /// <param name="srcDataType">int,double,string</param>
        /// <returns>Int,Double,String</returns>
        public static string GetReplaceDataType(string srcDataType)
        {
            // Matching is on the lower-cased name and yields the canonical spelling, e.g.
            // "DOUBLE[,]" becomes "Double2Darray"; a name not listed, such as "float", comes back
            // unchanged in its original case. A null srcDataType throws.
            switch (srcDataType.ToLower())
            {
                case "int":
                    return "Int";
                case "double":
                    return "Double";
                case "string":
                    return "String";

                case "string[]":
                    return "StringArray";
                case "string[,]":
                    return "String2Darray";
                case "string[,,]":
                    return "String3Darray";

                case "double[]":
                    return "DoubleArray";
                case "double[,]":
                    return "Double2Darray";
                case "double[,,]":
                    return "Double3Darray";

                case "int[]":
                    return "IntArray";
                case "int[,]":
                    return "Int2Darray";
                case "int[,,]":
                    return "Int3Darray";
                case "real":
                    return "Real";
                case "boolean":
                    return "Boolean";
            }
            return srcDataType;
        }


        /// <summary>
        /// 替换参数
        /// </summary>
        /// <param name="pe"></param>
        /// <returns></returns>
        public static string ReplaceParameterValue(Parameter pe)
        {
            string outType = "String";
            string curDataType = pe.DataType;
            // The normalised name is what GetValueByParameterType sees, so "int", "INT" and "Int"
            // are all coerced as integers.
            curDataType = ParameterConverter.GetReplaceDataType(pe.DataType);

            object value = ParameterConverter.GetValueByParameterType(curDataType, pe.Value, pe.DefaultValue, out outType);//获取输入值
            string targetValue = string.Empty;
            // For string parameters the value, already stripped of its own quotes, is wrapped in
            // one pair: DataType "string" with Value say "hi" gives "say hi" including the quotes.
            if (outType == "String")
            {
                if (pe != null && outType.ToLower() == pe.DataType.ToLower())
                {
                    targetValue = "\"" + value + "\"";
                }
                else
                {
                    targetValue = value.ToString();
                }
            }
            else
            {
                // Numbers and pass-through types are rendered by Convert.ToString, which formats
                // with the current culture and turns null into an empty string; e.g. DataType
                // "int", Value "" and DefaultValue "8" give 8.
                targetValue = Convert.ToString(value);
            }
            return targetValue;
        }

        /// <summary>
        /// 替换参数
        /// </summary>
        /// <param name="paraStr"></param>
        /// <param name="pe"></param>
        public static void SetParameter(StringBuilder paraStr, Parameter pe)
        {
            // Appends to the caller's builder without clearing it, so call order sets line order;
            // each parameter adds a dim line and an assignment line, both CRLF-terminated, e.g.
            // Name L, DataType "double", Value "2.5" gives dim L then L=2.5.
            paraStr.Append("dim " + pe.Name + "\r\n");
            string outType = "String";
            string curDataType = pe.DataType;
            curDataType = ParameterConverter.GetReplaceDataType(pe.DataType);

            // Normalisation and coercion match ReplaceParameterValue, so the right-hand side
            // written here equals the text that method returns for the same parameter.
            object value = ParameterConverter.GetValueByParameterType(curDataType, pe.Value, pe.DefaultValue, out outType);//获取输入值
            
            if (outType == "String")
            {
                if (pe != null && outType.ToLower() == pe.DataType.ToLower())
                {
                    paraStr.Append(pe.Name + "=\"" + value + "\"\r\n");
                }
                else
                {
                    paraStr.Append(pe.Name + "=" + value + "\r\n");
                }
            }
            else
            {
                paraStr.Append(pe.Name + "=" + value + "\r\n");
            }
        }

        /// <summary>
        ///  转换输出的引擎参数集合到本地
        /// </summary>
        /// <param name="srcParas">建模中的参数信息</param>
        /// <param name="targeParas">引擎出来的参数信息</param>
        /// <param name="pd">建模中配置的方向</param>
        public static void ConverterParameters(Parameters srcParas, Parameters targeParas, ParameterDirection pd)
        {
            // Only engine entries whose Direction equals pd are copied back, matched to modelling
            // entries by ID; entries without a match are ignored, srcParas is changed in place,
            // and if several engine entries share an ID the last one wins.
            foreach (var pp in targeParas)
            {
                if (pp.Direction == pd)
                {
                    var p = srcParas.Find(pa => pa.ID == pp.ID);
                    if (p != null)
                    {
                        // Both fields are overwritten, so the engine's result also becomes the
                        // fallback GetValueByParameterType uses when Value is later blank.
                        p.Value = pp.Value;
                        p.DefaultValue = pp.DefaultValue;
                    }
                }
            }
        }

        /// <summary>
        /// 转换文件引擎参数到建模界面
        /// </summary>
        /// <param name="engineParameters">引擎配置参数</param>
        /// <returns></returns>
        public static Parameters ConverterEngineParameters(List<Simulation.DriverParameter.EngineParameter> engineParameters)
        {
            Parameters rtnParams = new Parameters();
            foreach (EngineParameter ep in engineParameters)
            {
                Parameter param = new Parameter();
                // A fresh Guid is made on every call, so converting the same engine list twice
                // gives parameters with different IDs; later matching by ID must use the returned
                // objects.
                param.ID = Guid.NewGuid();
                param.Name = ep.Name;
                param.Value = ep.Value;
                // The engine value serves as both the current and the default value.
                param.DefaultValue = ep.Value;
                param.AccessMode = ep.AccessMode;
                param.Description = ep.Description;
                param.DataType = ConverterEngineParameterType(ep.DataType);
                param.ParameterCode = param.Name;
                param.ParameterMode = ParameterMode.Attribute;
                rtnParams.Add(param);
            }
            return rtnParams;
        }


        /// <summary>
        /// Keeps each parameter's ID and sets only ID, Name, Value, Description and DataType on the
        /// engine entries, in input order.
        /// </summary>
        public static List<EngineParameter> ConverterParametersToEngineParameters(Parameters parameters)
        {
            List<EngineParameter> rtnParams = new List<EngineParameter>();
            foreach (Parameter ep in parameters)
            {
                EngineParameter param = new EngineParameter();
                param.ID = ep.ID;
                param.Name = ep.Name;
                param.Value = ep.Value;
                param.Description = ep.Description;
                param.DataType = ConverterParameterTypeToEngineParameterType(ep.DataType);
                rtnParams.Add(param);
            }
            return rtnParams;
        }

        /// <summary>
        /// 转换数据类型
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public static string ConverterEngineParameterType(string dataType)
        {
            // Compared in upper case, so "integer" gives "Int"; any other name, including "INT" or
            // "FLOAT", falls through to "String". A null dataType throws.
            switch (dataType.ToUpper())
            {
                case "BOOLEAN":
                    return "Boolean";
                case "REAL":
                    return "Real";
                case "DOUBLE":
                    return "Double";
                case "INTEGER":
                    return "Int";
                case "STRING":
                    return "String";
            }
            return "String";
        }

        /// <summary>
        /// 转换数据类型
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public static string ConverterParameterTypeToEngineParameterType(string dataType)
        {
            // As in the reverse mapping, case is ignored, so "int" maps to "INTEGER".
            switch (GetReplaceDataType(dataType ?? string.Empty))
            {
                case "Boolean":
                    return "BOOLEAN";
                case "Real":
                    return "REAL";
                case "Double":
                    return "DOUBLE";
                case "Int":
                    return "INTEGER";
                case "String":
                    return "STRING";
            }
            // Names with no engine counterpart end here, including array types such as "double[]",
            // the empty name used for a null input, and unknown names.
            return "STRING";
        }


        /// <summary>
        /// Scans paras in enumeration order and stops at the first hit; a null paras throws.
        /// </summary>
        public static Parameter GetParameter(Parameters paras, string parameterName)
        {
            Parameter outParameter = null;
            foreach (Parameter parameter in paras)
            {
                // The first parameter marked IsTemporary is returned even when its name differs
                // from parameterName. The result is null when nothing matches.
                if (parameter.Name == parameterName || parameter.IsTemporary)
                {
                    outParameter = parameter;
                    break;
                }
            }
            return outParameter;
        }

        /// <summary>
        /// Enum.TryParse here is case-sensitive and also accepts numeric text; anything it rejects,
        /// null included, is handed to DataConvert.ToDataTypes.
        /// </summary>
        public static DataTypes DataTypesConvert(string dataType)
        {
            DataTypes rtnDt = DataTypes.None;
            if (Enum.TryParse(dataType, out rtnDt))
                return rtnDt;
            else
            {
                rtnDt = DataConvert.ToDataTypes(dataType);
                return rtnDt;
            }
        }

        // 转换2维数据
        public static string ArrayToString(object[] array)
        {
            // A null array gives an empty string, as does an empty one.
            if (array == null)
                return string.Empty;
            int len = array.Count();
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < len; i++)
            {
                // An element counts as a row only when its runtime type is exactly object[]; its
                // cells are joined by commas with a null cell written as 0, and rows are separated
                // by |, so {{1,null},{3,4}} gives 1,0|3,4.
                if (array[i] != null && array[i].GetType() == typeof(object[]))
                {
                    object[] cells = array[i] as object[];
                    int cellCount = cells.Length;
                    for (int j = 0; j < cellCount; j++)
                    {
                        object cell = cells[j];
                        if (cell != null)
                        {
                            sb.Append(cell.ToString());
                        }
                        else
                        {
                            sb.Append("0");
                        }
                        if (j != cellCount - 1)
                        {
                            sb.Append(",");
                        }
                    }
                    if (i != len - 1)
                    {
                        sb.Append("|");
                    }
                }
                else
                {
                    // Any other element is appended as its ToString text, a null adding nothing,
                    // with commas between, so {1,null,3} gives 1,,3.
                    sb.Append(array[i]);
                    if (i != len - 1)
                    {
                        sb.Append(",");
                    }
                }
            }
            return sb.ToString();
        }
        // 转换2维数据
        public static string ArrayToString(object[,] array)
        {
            if (array == null)
                return string.Empty;
            // GetUpperBound returns the last index rather than the count, so the loops run
            // inclusively from 0; {{1,2},{null,4}} gives 1,2|0,4, and an array with no rows gives
            // an empty string.
            int len_x = array.GetUpperBound(0);
            int len_y = array.GetUpperBound(1);
            StringBuilder sb = new StringBuilder();
            for (int row = 0; row <= len_x; row++)
            {
                for (int col = 0; col <= len_y; col++)
                {
                    object obj = array[row, col];
                    if (obj != null)
                    {
                        sb.Append(obj.ToString());
                    }
                    else
                    {
                        sb.Append("0");
                    }
                    if (col != len_y)
                    {
                        sb.Append(",");
                    }
                }
                if (row != len_x)
                {
                    sb.Append("|");
                }
            }
            return sb.ToString();
        }
        // 转换3维数据
        public static string ArrayFomatTo3DString(object[,] array)
        {
           bool isFormat2DTo3D= false;

           // The grouping attempt decides the format: on success the blocks are written by
           // ArrayTo3DString(dic), otherwise the whole table is written as a plain 2D string,
           // which is empty for a null array.
           Dictionary<double, object[,]> dic= ArrayTo3DString(array, out isFormat2DTo3D) ;
           if (!isFormat2DTo3D)
           {
               return ArrayToString(array);
           }
           return ArrayTo3DString(dic);
        }

        /// <summary>
        /// 将按第3列的值拆分后的3维数据转换为字符串
        /// </summary>
        /// <param name="dic"></param>
        /// <returns></returns>
        public static string ArrayTo3DString(Dictionary<double,object[,]> dic)
        {
             // Each block is written as rows joined by | and cells by commas, with blocks
             // separated by /, in the dictionary's enumeration order.
             if (dic == null || dic.Count == 0)
             {
                 return string.Empty;
             }
             StringBuilder sb = new StringBuilder();
             foreach (KeyValuePair<double, object[,]> pairs in dic)
             {
                 double key = pairs.Key;
                 object[,] array = pairs.Value;

                 int len_x = array.GetUpperBound(0);
                 int len_y = array.GetUpperBound(1);

                 int tmp_len_x = len_x;
                 int temp_len_y = len_y;

                 for (int row = 0; row <= len_x; row++)
                 {
                     for (int col = 0; col <= len_y; col++)
                     {
                         object obj = array[row, col];
                         if (obj != null)
                         {
                             sb.Append(obj.ToString());
                         }
                         else
                         {
                             // The first null cell is taken as the end of a block: the bounds
                             // shrink to that row and column, so nothing after it is written.
                             // Blocks from ArrayTo3DString(array, ...) leave their unused trailing
                             // rows null, which is how their real length is found.
                             tmp_len_x = row;
                             temp_len_y = col;
                             len_x = row;
                             len_y = col;
                             continue;
                         }
                         if (col != temp_len_y)
                         {
                             sb.Append(",");

                         }
                     }
                     // A | follows each row before the last index, so a block that ends early
                     // leaves a trailing | just before the / added below.
                     if (row < tmp_len_x)
                     { 
                         sb.Append("|");       
                     }
                 }
                 sb.Append("/");         
             }
             // For key 0 with rows 1,2,0 and 3,4,0 and key 1 with row 5,6,1, each in a 3x3 array
             // padded with nulls, the builder holds 1,2,0|3,4,0|/5,6,1|/, which the Replace and
             // TrimEnd turn into 1,2,0|3,4,0/5,6,1.
             string strtemp =sb.ToString().Replace("|/","/");
             string str= strtemp.TrimEnd("/".ToCharArray());

             return str;
        }

         /// <summary>
        /// 按第3列的值拆分3维数据
        /// </summary>
        /// <param name="array"></param>
        /// <param name="isFormat2DTo3D">输出的dic数据解析错误,返回false</param>
        /// <returns></returns>
        public static Dictionary<double, object[,]> ArrayTo3DString(object[,] array,out bool isFormat2DTo3D)
        {
            // Rows are grouped by the value in their third column: each run of consecutive rows
            // with one value becomes a block keyed by that value, stored in an array of the full
            // input size whose unused rows stay null.
            isFormat2DTo3D = false;
            if (array == null)
            {
                return new Dictionary<double, object[,]>();
            }
            int len_x = array.GetUpperBound(0);
            int len_y = array.GetUpperBound(1);

            object[,] array3d = new object[len_x+1, len_y+1];

            Dictionary<double, object[,]> dic = new Dictionary<double, object[,]>();

            double curDensity = 0;
            double firstDensity = 0;
            int groupRow = 0;
            double density = 0;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i <= len_x; i++)
            {
                // Grouping applies only to tables with exactly three columns; any other width
                // returns false at the first row.
                if (len_y == 2)
                {
                    object objdensity = array[i, 2];
                    if (objdensity != null)
                    {
                        bool isDouble = double.TryParse(objdensity.ToString(), out density);
                        if (isDouble)
                        {
                            // Rows whose value parses but lies outside 0 to 10 are skipped without
                            // failing, yet curDensity still takes their value below, so the next
                            // accepted row starts a new block.
                            if (density >= 0.0 && density <= 10.0)
                            {
                                // firstDensity stays 0, so a first row whose value is in range but
                                // not 0 makes the method return false with an empty dictionary.
                                if (density != firstDensity && i == 0)
                                {
                                    isFormat2DTo3D = false;
                                    return dic;
                                }
                                // A change of value starts a fresh block array, so a value that
                                // returns after a different one replaces its earlier block: values
                                // 0, 1, 0 leave key 0 holding only the third row.
                                if (curDensity != density)
                                {
                                    groupRow = 0;
                                    array3d = new object[len_x+ 1, len_y + 1];

                                }
                                for (int j = 0; j <= len_y; j++)
                                {
                                    object obj = array[i, j];
                                    array3d[groupRow, j] = obj;
                                }
                                groupRow++;

                                // The same block object is stored again for each row of a run, so
                                // the entry always points at the block being filled.
                                if (dic.ContainsKey(density))
                                {
                                    dic[density] = array3d;
                                }
                                else
                                {
                                    dic.Add(density, array3d);
                                }
                            }
                        }
                        else
                        {
                            // A third-column value that is null or does not parse as a double
                            // returns false, leaving whatever blocks were built so far in the
                            // dictionary.
                            isFormat2DTo3D = false;
                            return dic;
                        }
                    }
                    else
                    {
                        isFormat2DTo3D = false;
                        return dic;
                    }
                 
                    curDensity = density;
                }
                else
                {
                    isFormat2DTo3D = false;
                    return dic;
                }
            }
            // array3d is sized from the input, so its length is 0 here only for a table with no
            // rows.
            if (array3d.Length == 0)
            {
                isFormat2DTo3D = false;
                return dic;
            }
            // An empty dictionary means every row was skipped as out of range, e.g. all third
            // values above 10, which also reports false.
            if (dic.Count <= 0)
            {
                isFormat2DTo3D = false;
                return dic;
            }

            // Rows (1,2,0), (3,4,0), (5,6,1) end here with key 0 holding the first two rows and
            // key 1 the last, each in a 3x3 array padded with null rows.
            isFormat2DTo3D = true;


            return dic;
        }

        /// <summary>
        /// Returns the last path segment with its extension, e.g. models/part.rbmx gives part.rbmx;
        /// FileInfo only parses the path, so the file need not exist, while null or empty input
        /// throws.
        /// </summary>
        public static string GetFileName(string fullFileName)
        {
            FileInfo fileInfo = new FileInfo(fullFileName);
            return fileInfo.Name;
        }
    }
}
