/*
 * Declares exporter and importer delegates, each in a non-generic internal form and a generic
 * public form.
 */
namespace LitJson
{
    delegate void ExporterFunc(object obj, JsonWriter writer);
    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);
    
    delegate object ImporterFunc(object input);
    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);
}
