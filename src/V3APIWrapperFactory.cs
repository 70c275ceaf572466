/*
 * Creates one V3APIWrapper on the first Factory call and returns that same instance afterwards.
 */
namespace Talrotro.Excel.FormulaRendering
{
    public class V3APIWrapperFactory
    {
        private static V3APIWrapper v3APIWrapper;
        public static V3APIWrapper Factory()
        {
            if (v3APIWrapper == null)
                v3APIWrapper = new V3APIWrapper();

            return v3APIWrapper;
        }


    }
}
