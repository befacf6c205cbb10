/*
 * Binds a LongLongParameterProxy to the numeric base with typeof(long), so values are rounded to
 * whole server units and converted to a 64-bit integer.
 */
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// A menu button parameter holding a 64-bit integer (XML type "long").
    /// </summary>
    public class LongLongDisplayButtonParameter : NumericDisplayButtonParameter
    {
        /// <summary>
        /// A rounded value outside the long range makes Convert.ChangeType throw.
        /// </summary>
        public LongLongDisplayButtonParameter(IButtonParameter parent, LongLongParameterProxy parameter, XmlNode parameterNode, IServiceLocator locator)
            : base(parent, parameter, parameterNode, locator, typeof(long))
        {
        }

        public override string ParameterType
        {
            get { return "long"; }
        }
    }
}
