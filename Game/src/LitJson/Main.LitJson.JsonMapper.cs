/*
 * Holds reflection metadata for a mapped member, plus delegate types for custom object reading and
 * wrapper creation.
 */
using System;
using System.Reflection;

namespace LitJson
{
    struct PropertyMetadata {
        public MemberInfo Info;
        public bool       IsField;
        public Type       Type;
    }
    delegate object ExplainObjectFunc(JsonReader reader);
    public delegate T ExplainObjectFunc<T>(JsonReader reader);

    public delegate IJsonWrapper WrapperFactory();
}
