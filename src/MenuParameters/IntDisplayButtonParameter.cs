/*
 * Binds an IntParameterProxy to the numeric base with typeof(int), so values are rounded to whole
 * server units and written as int. For example, 7.6 with factor 1 becomes 8.
 */
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// A menu button parameter holding an int (XML type "int").
    /// </summary>
    public class IntDisplayButtonParameter : NumericDisplayButtonParameter
    {
        /// <summary>
        /// With factor 1 and no format, the value keeps its int type.
        /// </summary>
        public IntDisplayButtonParameter(IButtonParameter parent, IntParameterProxy parameter, XmlNode parameterNode, IServiceLocator locator)
            : base(parent, parameter, parameterNode, locator, typeof(int))
        {
        }

        public override string ParameterType
        {
            get { return "int"; }
        }
    }
}
