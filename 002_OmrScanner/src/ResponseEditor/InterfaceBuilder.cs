/*
 * Lays out one editor control per template element on the current page, stacking them downward
 * from BaseY inside the given panel. Each element's ResponseEditorType attribute names the editor
 * class to create by reflection. An empty response element is created first when none exists,
 * except for Blank editors.
 */
using OmrScanner.ResponseEditor.Controls;
using DormeVik.OMR;
using DormeVik.OMR.Analysis;
using System;
using System.Windows.Forms;
using System.Xml;

namespace OmrScanner.ResponseEditor
{
    class InterfaceBuilder : EditorBase
    {
        internal int BaseX = 0;
        internal int BaseY = 5;

        internal InterfaceBuilder()
        {
            
        }

        internal void PopulateForm(Panel parent)
        {
            int y = BaseY;

            if (Template == null)
                return;

            OmrElements elements = Template.Elements.GetElementsForPage(this.PageNumber);

            foreach (OmrElement elem in elements)
            {
                XmlElement question = elem.XmlElement;
                string id = question.GetAttribute("Id");
                OmrAnalysisElement resp = Response.Elements.FindById(id);
                string type = question.GetAttribute("ResponseEditorType");

                // Blank editors receive a null element, which is possible because they never read
                // it.
                if (resp == null && type != "Blank")
                {
                    resp = new OmrAnalysisElement();
                    resp.Id = id;
                    Response.Elements.Add(resp);
                }

                // The type name gets no assembly qualifier, so it must name a class in this
                // namespace and this assembly; otherwise GetType returns null.
                Type cType = Type.GetType("OmrScanner.ResponseEditor.Controls." + type);
                ControlBase eControl = (ControlBase)Activator.CreateInstance(cType, 
                    question, resp, this.PageIcon);
                eControl.Left = BaseX;
                eControl.Top = y;
                // y advances by the unscaled height before Scale is applied, so the spacing is
                // computed in unscaled units.
                y += eControl.Height;
                eControl.Scale(Helper.Scale());
                parent.Controls.Add(eControl);
                eControl.BringToFront();
            }
        }
    }
}
