// Stand-in for the maker's Lornevia.CommonAndInterfaces engineering unit converter (the real library is not available).
using System;
using System.Collections.Generic;
using System.Globalization;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Converts a quantity (a unit type such as "Depth") between its internal value and the unit
    /// the user chose. The host fills the table with SetUnit: the symbol shown and the factor
    /// (display value = internal value * factor). A unit type not in the table shows no symbol
    /// and converts with factor 1.
    /// </summary>
    public class EngineeringUnit : IEngineeringUnit
    {
        private static readonly Dictionary<string, KeyValuePair<string, double>> Units =
            new Dictionary<string, KeyValuePair<string, double>>();

        private static event Action<string> UnitSet;

        private readonly string _outputFormat;
        private SubscriptionDataChanged _subscribers;

        public EngineeringUnit(string unitType, IServiceLocator locator)
            : this(unitType, locator, null)
        {
        }

        public EngineeringUnit(string unitType, IServiceLocator locator, string outputFormat)
        {
            UnitType = unitType;
            _outputFormat = outputFormat ?? "G";
        }

        /// <summary>
        /// Sets the unit of a unit type; every subscribed unit of that type gets "UnitChange".
        /// </summary>
        public static void SetUnit(string unitType, string unit, double factor)
        {
            Units[unitType] = new KeyValuePair<string, double>(unit, factor);
            UnitSet?.Invoke(unitType);
        }

        public string UnitType { get; }

        public bool IsRange { get; set; }

        public string Unit
        {
            get { return Units.ContainsKey(UnitType) ? Units[UnitType].Key : ""; }
        }

        private double Factor
        {
            get { return Units.ContainsKey(UnitType) ? Units[UnitType].Value : 1.0; }
        }

        public string DisplayUnit(string unit)
        {
            return unit;
        }

        public string DisplayValueWithoutUnit(object value)
        {
            return (Convert.ToDouble(value, CultureInfo.InvariantCulture) * Factor).ToString(_outputFormat, CultureInfo.InvariantCulture);
        }

        public double InternalValue(double displayValue)
        {
            return displayValue / Factor;
        }

        public void Subscribe(SubscriptionDataChanged subscriber)
        {
            if (_subscribers == null)
            {
                UnitSet += OnUnitSet;
            }
            _subscribers += subscriber;
        }

        public void CloseSubscription(SubscriptionDataChanged subscriber)
        {
            _subscribers -= subscriber;
            if (_subscribers == null)
            {
                UnitSet -= OnUnitSet;
            }
        }

        private void OnUnitSet(string unitType)
        {
            if (unitType == UnitType)
            {
                _subscribers?.Invoke(this, new EventSubscriptionArgs("UnitChange"));
            }
        }
    }
}
