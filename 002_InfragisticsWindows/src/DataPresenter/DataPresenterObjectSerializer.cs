/*
 * Extends ObjectSerializerBase so that record filters round-trip through XML. A RecordFilter
 * object is written as a RecordFilter element holding a FieldName value and a ConditionGroup
 * child, and such an element is parsed back into a new RecordFilter. Any other object or element
 * falls through to the base class. SummaryDefinition is registered with its own serialization info
 * when the serializer is built.
 */
using System;
namespace Infragistics.Windows.DataPresenter
{
	using Infragistics.Windows.Internal;
	using System.Xml;
	using Infragistics.Windows.Controls;

    internal class DataPresenterObjectSerializer : ObjectSerializerBase
    {
        internal DataPresenterObjectSerializer()
        {
            this.RegisterInfo(typeof(SummaryDefinition), new SummaryDefinition.SerializationInfo());
        }

        /// <summary>
        /// Overwrites dest's logical operator and its whole condition list with those of source.
        /// This lets loaded conditions land in the filter's existing Conditions group.
        /// </summary>
        private static void Copy(ConditionGroup source, ConditionGroup dest)
        {
            dest.LogicalOperator = source.LogicalOperator;
			dest.Clear();
			foreach (ICondition condition in source)
			{
				dest.Add(condition);
			}
        }
        private XmlElement SaveHelper(object obj)
        {
            XmlElement result;

            Type objType = obj.GetType();

			// The check is an exact type match, so an object of a type derived from RecordFilter
			// is left to the base serializer.
			if (typeof(RecordFilter) == objType)
			{
			    RecordFilter recordFilter = (RecordFilter)obj;

				XmlElement recordFilterElem = this.CreateNewElement("RecordFilter");
				// If either append fails, the method returns null and SaveAsElementOverride falls
				// back to the base implementation.
				if (this.AppendValueHelper(recordFilterElem, "FieldName", null, recordFilter.FieldName, typeof(string)))
				{
					if (this.AppendValueHelper(recordFilterElem, null, null, recordFilter.Conditions, typeof(ConditionGroup)))
					{
						return recordFilterElem;
					}
				}
			}

            result = null;
            return result;
        }

        private object LoadHelper(XmlElement elem)
        {
            object val;

            string name = elem.Name;
            string s1 = name;
            RecordFilter recordFilter;
            if (s1 != null)
            {

                if (s1 == "RecordFilter")
                {
					recordFilter = new RecordFilter();

                    if (this.ParseAttribute(elem, "FieldName", typeof(string), out val))
                    {
                        recordFilter.FieldName = (string)val;
                    }

                    XmlElement childElem = elem.SelectSingleNode("ConditionGroup") as XmlElement;
                    // The filter is still returned if FieldName or the ConditionGroup child could
                    // not be parsed; those parts are then left at their defaults.
                    if (this.ParseElement(childElem, typeof(ConditionGroup), out val))
                    {
                        Copy((ConditionGroup)val, recordFilter.Conditions);
                    }

                    return recordFilter;
                }
			}

			
			return null;
        }

        protected override bool SaveAsElementOverride(object obj, Type propertyType, out XmlElement element)
        {
            element = this.SaveHelper(obj);

			if (element != null)
				return true;

            return base.SaveAsElementOverride(obj, propertyType, out element);
        }
        
        protected override bool ParseElementOverride(XmlElement element, Type propertyType, out object parsedValue)
        {
            // A parsed RecordFilter is accepted only when no target type is given or it fits
            // propertyType. Otherwise the element goes to the base parser.
            parsedValue = LoadHelper(element);
            if (parsedValue != null)
                if (propertyType == null || GridUtilities.IsObjectOfType(parsedValue, propertyType))
                    return true;

            return base.ParseElementOverride(element, propertyType, out parsedValue);
        }

    }
}
