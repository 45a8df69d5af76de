/*
 * Maps JSON text onto a type known only at run time by calling LitJson's non-public static
 * JsonMapper.ReadValue(Type, JsonReader) through reflection. The MethodInfo is looked up on first
 * use and cached in a static field. Each call clears the mapper's error stack, maps the text, logs
 * any interpret error as a warning and still returns the result.
 */
using System;
using System.Linq;
using LitJson;
using System.Reflection;

namespace NetworkUtils
{
    public class JsonMapperExtend
    {
        private static MethodInfo m_ReadValueFunc = null;

        // Uses the JsonReader through LitJson's internal ReadValue.
        public static System.Object ToObject(Type inst_type, string json)
        {
            if(m_ReadValueFunc == null)
            {
                // Get functions from LitJson.
                var mapperType = typeof(JsonMapper);
                // If no matching ReadValue exists, GetMethod returns null, the field stays null
                // and the lookup repeats on the next call.
                m_ReadValueFunc = mapperType.GetMethod("ReadValue", 
                                    BindingFlags.NonPublic | BindingFlags.Static, null, 
                                    new Type[] {typeof(Type), typeof(JsonReader) }, null);
            }

            // Parse the json.
            JsonMapper.ClearErrorStack();
            // Reflection wraps any exception thrown inside ReadValue in a
            // TargetInvocationException.
            Object obj = m_ReadValueFunc.Invoke(null, new Object[] { inst_type, new JsonReader(json) });

            // Check interpret error.
            if (JsonMapper.HasInterpretError())
            {
                string sError = JsonMapper.GetInterpretError();
                Utility.DebugLogWarning("JsonMapperExtend: " + Environment.NewLine + sError);
            }
            // The object is returned whether or not an interpret error was logged, so callers get
            // no failure signal from this method.
            return obj;
        }
    }
}
