using System;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement
{
    /// <summary>
    /// Data behind one menu entry: its parameter steps, edit value, command, size and the
    /// context entries below it.
    /// </summary>
    public interface IMenuItemData
    {
        bool CanScroll { get; }
        bool CanClose { get; set; }
        double ItemHeight { get; }
        XmlNodeList SubMenuItems { get; }
        IParamStg StateStorage { get; }
        IServiceLocator Locator { get; }

        void LoadData(XmlNode menuItemNode, IServiceLocator locator, double defaultHeight);
        void Increment(Accelerate accelerate);
        void Decrement(Accelerate accelerate);
        string GetValue();
        void SetValue();
        void Advice(IParameterValidationUser parameterValidationUser);
        void DoCommand();
        void OnMenuPositionChanged(object sender, EventArgs e);
    }
}
