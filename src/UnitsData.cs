/*
 * Lazily builds one static table of Props, keyed by TypeID, shared by every UnitsData instance. A
 * record is built by CreateProps, then InsertPropsPair calls on the shared currProp, then
 * CloseProps, and the calls must come in that order.
 */
using System.Collections.Generic;

public partial class UnitsData
{
    #region private variables

        Props currProp;
        bool inited = false;

    #endregion

        static Dictionary<int, Props> m_PropsDict = new Dictionary<int, Props>();

    #region dictionaries

        public Dictionary<int, Props> GetPropsDict()
        {
            // An empty table triggers InitPropsData. If that adds nothing, it runs again on every
            // call.
            if (m_PropsDict.Count == 0)
            {
                InitPropsData();
            }
            return m_PropsDict;
        }

        
    #endregion

        // functions
    //---------------------------------------------------------
    public UnitsData()
	{
	}

    //-------------------------------------
    private void CreateProps()
    {
        Props p = new Props();

        currProp = p;
    }

    //-------------------------------------
    private void CloseProps()
    {
        // This needs an earlier CreateProps. Otherwise currProp is null and this throws.
        currProp.LastWork();

        // Dictionary.Add throws ArgumentException if two records share a TypeID.
        m_PropsDict.Add(currProp.GetProp<int>(UnitProperty.TypeID, false), currProp);
    }

    //-------------------------------------
    private void InsertPropsPair(string key, int value)
    {
        currProp.InsertPair(key, (object)value);
    }

    //-------------------------------------
    private void InsertPropsPair(string key, double value)
    {
        // Doubles are narrowed to float before storing, so 0.1 is kept as the nearest float value.
        currProp.InsertPair(key, (object)(float)value);
    }

    //-------------------------------------
    private void InsertPropsPair(string key, string value)
    {
        currProp.InsertPair(key, value);
    }

    //-------------------------------------
    private void InsertPropsPair(string key, bool value)
    {
        currProp.InsertPair(key, (object)value);
    }

	//-------------------------------------
	private void InsertPropsPair(string key, object value)
	{
		currProp.InsertPair(key, value);
	}

    //-------------------------------------
    private object PackageArray(params int[] array)
    {
        return array;
    }

    //-------------------------------------
    private object PackageArray(params double[] array)
    {
        // 转换一下类型
        float[] floatArray = new float[array.Length];
        // Each element is narrowed to float, matching the single-value double overload. The other
        // overloads return their params array as is.
        for (int i = 0; i < array.Length; ++i)
        {
            floatArray[i] = (float)array[i];
        }

        return floatArray;
    }

    //-------------------------------------
    private object PackageArray(params string[] array)
    {
        return array;
    }

    //-------------------------------------
    private object PackageArray(params bool[] array)
    {
        return array;
    }
}
