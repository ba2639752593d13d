using System;
using System.Globalization;
using System.IO;
using NXOpen;
using NXOpen.UF;
using Welvarix.FrameBase.Service;
using Expression = NXOpen.Expression;

namespace Welvarix.BizBase.UGLibraryServices
{
    /// <summary>
    /// The NX document operations of the UG driver: the work part, the selection, open, save and the part's expressions.
    /// </summary>
    public class UGEngine
    {
        private static readonly UGEngine m_Instance = new UGEngine();

        public static UGEngine GetInstance()
        {
            return m_Instance;
        }

        public Part GetActivePart(Session session, ref bool isActiveWorkPart)
        {
            Part workPart = session.Parts.Work;
            isActiveWorkPart = workPart != null;
            return workPart;
        }

        /// <summary>
        /// The number (file name without extension) of the first selected part, or "".
        /// </summary>
        public string GetSolutionID(UFSession ufSession, UI ui)
        {
            if (ui.SelectionManager.GetNumSelectedObjects() == 0)
                return string.Empty;
            Part part = ui.SelectionManager.GetSelectedTaggedObject(0) as Part;
            return part == null ? string.Empty : part.Leaf;
        }

        /// <summary>
        /// Opens the part as the work part; null when it cannot be opened.
        /// </summary>
        public Part OpenDocument(string docPath, Session session)
        {
            try
            {
                PartLoadStatus loadStatus;
                BasePart part = session.Parts.OpenBaseDisplay(docPath, out loadStatus);
                loadStatus.Dispose();
                return part as Part;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Saves the work part into docPath under its own name, or in place as a file link. 0 when saved, 1 without a work part.
        /// </summary>
        public int SaveDocument(string docPath, Session session, UFSession ufSession, UI ui, ref string savedName, ref string savedFilePath, bool asFileLink)
        {
            Part workPart = session.Parts.Work;
            if (workPart == null)
                return 1;
            if (asFileLink)
                workPart.Save(BasePart.SaveComponents.True, BasePart.CloseAfterSave.False);
            else
                workPart.SaveAs(Path.Combine(docPath, workPart.Leaf + ".prt"));
            savedName = workPart.Leaf + ".prt";
            savedFilePath = workPart.FullPath;
            return 0;
        }

        /// <summary>
        /// One parameter per expression of the work part.
        /// </summary>
        public Parameters GetParameters(Session session)
        {
            Parameters parameters = new Parameters();
            if (session.Parts.Work == null)
                return parameters;
            foreach (Expression expression in session.Parts.Work.Expressions)
            {
                string value = GetExpressionValue(expression);
                parameters.Add(new Parameter()
                {
                    ID = Guid.NewGuid(),
                    Name = expression.Name,
                    Value = value,
                    DefaultValue = value,
                    DataType = expression.Type == "String" ? "String" : "Double",
                    ParameterCode = expression.Name,
                    ParameterMode = ParameterMode.Attribute
                });
            }
            return parameters;
        }

        internal static string GetExpressionValue(Expression expression)
        {
            return expression.Type == "String" ? expression.StringValue : expression.Value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
