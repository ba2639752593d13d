using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

using Newtonsoft.Json;

namespace Welvarix.ToolBase.OpenLogic.Extensions
{
    /// <summary>
    /// One variable of the optimization block and the robot parameter it stands for.
    /// </summary>
    public class OptVariableInfo
    {
        public OptVariableInfo()
        {
            ID = Guid.NewGuid();
            Level = 2;
            GoalValue = double.NaN;
            Category = VariableCategory.Design;
            IoDirection = IoDirection.Input;
            DistributionType = "Normal";
            StdDev = 1;
            Max = 1;
            Scale = 1;
            Shape = 1;
        }

        public string Name { get; set; }

        public Guid ID { get; set; }

        public double StartValue { get; set; }

        public double LowBound { get; set; }

        /// <summary>
        /// The name the DOE grids bind for LowBound.
        /// </summary>
        [XmlIgnore, JsonIgnore, DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double LowerBound
        {
            get { return LowBound; }
            set { LowBound = value; }
        }

        public double UpperBound { get; set; }

        public int Level { get; set; }

        public string Goal { get; set; }

        /// <summary>
        /// NaN means no goal.
        /// </summary>
        public double GoalValue { get; set; }

        public VariableCategory Category { get; set; }

        public IoDirection IoDirection { get; set; }

        public Guid BelongParameter { get; set; }

        public Guid BelongRobotActivity { get; set; }

        public string DistributionType { get; set; }

        public double Mean { get; set; }

        public double StdDev { get; set; }

        public double Min { get; set; }

        public double Max { get; set; }

        public double Scale { get; set; }

        public double Shape { get; set; }

        internal OptVariableInfo Clone()
        {
            return (OptVariableInfo)MemberwiseClone();
        }
    }

    /// <summary>
    /// A plain list: the grids showing it are refreshed by hand.
    /// </summary>
    public class OptVariableInfoCollection : List<OptVariableInfo>
    {
        public OptVariableInfo this[string name]
        {
            get { return this.FirstOrDefault(v => v.Name == name); }
        }

        /// <summary>
        /// Replaces the target's content with copies of these variables (same IDs), so edits made
        /// to the target do not reach this collection.
        /// </summary>
        public void GhostReferenceTo(OptVariableInfoCollection target)
        {
            List<OptVariableInfo> copies = this.Select(v => v.Clone()).ToList();
            target.Clear();
            target.AddRange(copies);
        }

        /// <summary>
        /// Appends these very variables to the target.
        /// </summary>
        public void CopyReferenceTo(OptVariableInfoCollection target)
        {
            target.AddRange(this.ToList());
        }

        public double[] GetStartValues()
        {
            return this.Select(v => v.StartValue).ToArray();
        }

        public double[] GetLowBounds()
        {
            return this.Select(v => v.LowBound).ToArray();
        }

        public double[] GetUpperBounds()
        {
            return this.Select(v => v.UpperBound).ToArray();
        }

        public int[] GetLevels()
        {
            return this.Select(v => v.Level).ToArray();
        }

        public string[] GetStrDisStyle()
        {
            return this.Select(v => v.DistributionType).ToArray();
        }

        /// <summary>
        /// The two parameters of each variable's distribution, a row per variable.
        /// </summary>
        public double[,] GetInputDisVar()
        {
            double[,] result = new double[Count, 2];
            for (int i = 0; i < Count; i++)
            {
                OptVariableInfo v = this[i];
                switch (v.DistributionType)
                {
                    case "Unifrnd":
                        result[i, 0] = v.Min;
                        result[i, 1] = v.Max;
                        break;
                    case "Wblrnd":
                        result[i, 0] = v.Scale;
                        result[i, 1] = v.Shape;
                        break;
                    default:
                        result[i, 0] = v.Mean;
                        result[i, 1] = v.StdDev;
                        break;
                }
            }
            return result;
        }
    }
}
