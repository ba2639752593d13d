// Stand-in for NX Open (NXOpen, NXOpen.UF): one session whose parts are text files of expressions, one "name=right hand side" a line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace NXOpen
{
    public class TaggedObject
    {
    }

    public class Expression : TaggedObject
    {
        public string Name { get; internal set; }

        public string RightHandSide { get; internal set; }

        internal ExpressionCollection Owner { get; set; }

        /// <summary>"String" when the right hand side is quoted, else "Number".</summary>
        public string Type
        {
            get { return RightHandSide.StartsWith("\"") ? "String" : "Number"; }
        }

        /// <summary>The right hand side computed (System.Data's expression arithmetic) with the values of the part's other expressions.</summary>
        public double Value
        {
            get
            {
                // Every identifier is taken as the name of another expression of the part. A
                // function call such as sin(x), which NX expressions accept, therefore throws here
                // from First.
                string formula = Regex.Replace(RightHandSide, @"\b[A-Za-z_]\w*", m => "(" + Owner.First(e => e.Name == m.Value).Value.ToString("R", CultureInfo.InvariantCulture) + ")");
                return Convert.ToDouble(new DataTable().Compute(formula, null), CultureInfo.InvariantCulture);
            }
        }

        public string StringValue
        {
            get { return RightHandSide.Trim('"'); }
        }
    }

    public class ExpressionCollection : IEnumerable<Expression>
    {
        internal readonly List<Expression> Items = new List<Expression>();

        public void Edit(Expression expression, string rightHandSide)
        {
            expression.RightHandSide = rightHandSide;
        }

        public IEnumerator<Expression> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class PartLoadStatus : IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class BasePart : TaggedObject
    {
        public enum SaveComponents { False, True }

        public enum CloseAfterSave { False, True }

        public string FullPath { get; private set; }

        public string Leaf
        {
            get { return Path.GetFileNameWithoutExtension(FullPath); }
        }

        public ExpressionCollection Expressions { get; } = new ExpressionCollection();

        internal void Load(string fullPath)
        {
            FullPath = fullPath;
            foreach (string line in File.ReadAllLines(fullPath).Where(l => l.Contains("=")))
                Expressions.Items.Add(new Expression() { Name = line.Substring(0, line.IndexOf('=')).Trim(), RightHandSide = line.Substring(line.IndexOf('=') + 1).Trim(), Owner = Expressions });
        }

        public void Save(SaveComponents saveComponents, CloseAfterSave close)
        {
            // Both arguments are ignored in this stub: the part is written and stays open, whereas
            // NX closes it when CloseAfterSave.True is passed.
            File.WriteAllLines(FullPath, Expressions.Select(e => e.Name + "=" + e.RightHandSide));
        }

        public void SaveAs(string newFileName)
        {
            FullPath = newFileName;
            Save(SaveComponents.False, CloseAfterSave.False);
        }
    }

    public class Part : BasePart
    {
    }

    public class PartCollection
    {
        public Part Work { get; private set; }

        /// <summary>Opens the part file and makes it the work part.</summary>
        public BasePart OpenBaseDisplay(string fileName, out PartLoadStatus loadStatus)
        {
            Part part = new Part();
            part.Load(fileName);
            loadStatus = new PartLoadStatus();
            Work = part;
            return part;
        }
    }

    public class Update
    {
        public int DoUpdate(Session.UndoMarkId markId)
        {
            // Nothing is recomputed and 0 always comes back in this stub; NX's DoUpdate updates
            // the model and returns the number of errors.
            return 0;
        }
    }

    public class Session
    {
        private static readonly Session m_Session = new Session();

        public enum MarkVisibility { Invisible, Visible }

        public struct UndoMarkId
        {
        }

        public static Session GetSession()
        {
            return m_Session;
        }

        public PartCollection Parts { get; } = new PartCollection();

        public Update UpdateManager { get; } = new Update();

        public UndoMarkId SetUndoMark(MarkVisibility visibility, string name)
        {
            return new UndoMarkId();
        }
    }

    public class Selection
    {
        internal readonly List<TaggedObject> Selected = new List<TaggedObject>();

        public int GetNumSelectedObjects()
        {
            return Selected.Count;
        }

        public TaggedObject GetSelectedTaggedObject(int index)
        {
            return Selected[index];
        }
    }

    public class UI
    {
        private static readonly UI m_UI = new UI();

        public static UI GetUI()
        {
            return m_UI;
        }

        public Selection SelectionManager { get; } = new Selection();
    }
}

namespace NXOpen.UF
{
    public class UFSession
    {
        private static readonly UFSession m_UFSession = new UFSession();

        public static UFSession GetUFSession()
        {
            return m_UFSession;
        }
    }
}
