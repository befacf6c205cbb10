/*
 * Binds a DoubleParameterProxy to the numeric base with typeof(double), so values are not rounded
 * to whole server units and are written to the proxy as double.
 */
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// A menu button parameter holding a double (XML type "double").
    /// </summary>
    public class DoubleDisplayButtonParameter : NumericDisplayButtonParameter
    {
        /// <summary>
        /// The proxy must match the type handed to the base, because Set converts every value to
        /// that type.
        /// </summary>
        public DoubleDisplayButtonParameter(IButtonParameter parent, DoubleParameterProxy parameter, XmlNode parameterNode, IServiceLocator locator)
            : base(parent, parameter, parameterNode, locator, typeof(double))
        {
        }

        public override string ParameterType
        {
            get { return "double"; }
        }
    }
}
