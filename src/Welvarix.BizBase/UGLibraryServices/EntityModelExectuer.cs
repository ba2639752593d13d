using System;
using System.IO;
using System.Linq;
using NXOpen;
using NXOpen.UF;
using Welvarix.FrameBase.Service;
using Expression = NXOpen.Expression;

namespace Welvarix.BizBase.UGLibraryServices
{
    /// <summary>
    /// Runs an NX part robot: the part's expressions take the parameter values, the part is updated and saved, and the
    /// parameters take the expressions' values back.
    /// </summary>
    public class EntityModelExectuer
    {
        private static readonly EntityModelExectuer m_Instance = new EntityModelExectuer();

        public static EntityModelExectuer GetInstance()
        {
            return m_Instance;
        }

        /// <summary>
        /// The part is filePath + functionName + logicName + ".prt" (written from entity when missing). Returns the parameters.
        /// </summary>
        public object Execute(string functionName, string filePath, string logicName, byte[] entity, Parameters parameters, Session session, UFSession ufSession, UI ui, object[] options)
        {
            string partFile = filePath + functionName + logicName + ".prt";
            if (!File.Exists(partFile))
                File.WriteAllBytes(partFile, entity);
            PartLoadStatus loadStatus;
            Part part = (Part)session.Parts.OpenBaseDisplay(partFile, out loadStatus);
            loadStatus.Dispose();
            foreach (Parameter parameter in parameters.Where(p => p.Name != "#PartName#"))
            {
                Expression expression = part.Expressions.FirstOrDefault(e => e.Name == parameter.Name);
                object value = parameter.Value == null || parameter.Value.ToString() == string.Empty ? parameter.DefaultValue : parameter.Value;
                if (expression != null && value != null)
                    part.Expressions.Edit(expression, expression.Type == "String" ? "\"" + value + "\"" : value.ToString());
            }
            session.UpdateManager.DoUpdate(session.SetUndoMark(Session.MarkVisibility.Invisible, "Welvarix"));
            part.Save(BasePart.SaveComponents.True, BasePart.CloseAfterSave.False);
            foreach (Parameter parameter in parameters)
            {
                Expression expression = part.Expressions.FirstOrDefault(e => e.Name == parameter.Name);
                if (expression != null)
                    parameter.Value = UGEngine.GetExpressionValue(expression);
            }
            return parameters;
        }
    }
}
