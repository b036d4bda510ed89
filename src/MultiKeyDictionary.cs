using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;


/// <summary>
/// 2차원 사전형 클래스
/// 두 개의 키로 하나의 값을 찾을 수 있다. Ex) GetValue[Key1, Key2] ※ 참조형식도 동일하게 동작한다.
/// MajorKey(1차, 주원본)는 TKey1이며, MinorKey(2차, 종속)는 TKey2에 해당한다.
/// </summary>
/// <typeparam name="TKey1">TKey2 형식의 원본키(MajorKey) 타입</typeparam>
/// <typeparam name="TKey2">TKey1 형식의 종속키(MinorKey) 타입</typeparam>
/// <typeparam name="TValue">리턴 값 타입</typeparam>
[Serializable]
public class MultiKeyDictionary<TKey1, TKey2, TValue> : Dictionary<TKey1, Dictionary<TKey2, TValue>>
{
    #region CONSTRUCTORS

    public MultiKeyDictionary()
    {
    }

    /// <summary>
    /// The serialization constructor lets the base Dictionary restore its entries.
    /// </summary>
    public MultiKeyDictionary(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    #endregion              

    #region PROPERTIES

    /// <summary>
    /// 주원본(MajorKey)키의 수와 종속키(MinorKey)를 합한 총 키의 수 리턴
    /// </summary>
    public new int Count
    {
        get
        {
            return MajorKeyCount + MinorKeyCount;
        }
    }

    /// <summary>
    /// 주원본(MajorKey) 키의 수 리턴
    /// </summary>
    public int MajorKeyCount
    {
        get
        {
            return base.Count;
        }
    }

    /// <summary>
    /// 종속(MinorKey) 키의 수 리턴
    /// </summary>
    public int MinorKeyCount
    {
        get
        {
            int nCount = 0;

            foreach (KeyValuePair<TKey1, Dictionary<TKey2, TValue>> kData in this)
            {
                Dictionary<TKey2, TValue> innerDict = kData.Value;

                if (innerDict != null)
                    nCount += innerDict.Count;
            }

            return nCount;
        }
    }

    /// <summary>
    /// 저장된 값(TValue)의 열거를 리턴
    /// </summary>
    public IEnumerable<TValue> Values
    {
        get
        {
            // Every inner dictionary is flattened here. A null inner dictionary would throw,
            // whereas MinorKeyCount skips nulls.
            return base.Values.SelectMany(baseDict => baseDict.Keys, (baseDict, baseKey) => baseDict[baseKey]);
        }
    }

    /// <summary>
    /// 저장된 값(TValue)을 순환하기위한 열거자 리턴
    /// </summary>
    public IEnumerator<TValue> GetValueEnumerator()
    {
        return Values.GetEnumerator();
    }  

    /// <summary>
    /// 특정한 값을 설정하거나, 조회하는 인덱서
    /// </summary>
    public TValue this[TKey1 Key1, TKey2 Key2]
    {
        get
        {
            // A missing key at either level throws ArgumentOutOfRangeException; TryGetValue avoids
            // the throw.
            if (!base.ContainsKey(Key1) || !base[Key1].ContainsKey(Key2))
                throw new ArgumentOutOfRangeException();

            return base[Key1][Key2];
        }
        set
        {
            //keyDict.Add(Key1)은 같은 키가 있을 때 오류를 발생시키
            if (!base.ContainsKey(Key1))
                base[Key1] = new Dictionary<TKey2, TValue>();

            base[Key1][Key2] = value;
        }
    }

    /// <summary>
    /// 주원본(MajorKey) 키 목록
    /// </summary>
    public TKey1[] TMajorKeys
    {
        get
        {
            return base.Keys.ToList().ToArray();
        }
    }

    /// <summary>
    /// 종속(MinorKey) 키 목록
    /// </summary>
    public TKey2[] TMinorKeys
    {
        get
        {
            List<TKey2> result = new List<TKey2>();

            foreach (KeyValuePair<TKey1, Dictionary<TKey2, TValue>> kData in this)
            {
                Dictionary<TKey2, TValue> baseDict = kData.Value;

                if (baseDict == null)
                    continue;

                // Minor keys are concatenated per major key, so a TKey2 stored under two major
                // keys appears twice.
                result.AddRange(baseDict.Keys.ToList().ToArray());
            }

            return result.ToArray();
        }
    }

    /// <summary>
    /// 주원본(MajorKey) 키로 종속(MinorKey) 키 목록을 리턴
    /// </summary>
    public TKey2[] GetMinorKeysByMajorKey(TKey1 Key1)
    {
        Dictionary<TKey2, TValue> baseDict = null;
        if (!base.TryGetValue(Key1, out baseDict))
            return null;

        return baseDict.Keys.ToList().ToArray();
    }

    #endregion
        
    public bool Add(TKey1 Key1, TKey2 Key2, TValue Value)
    {
        // If the pair already exists, false is returned and the stored value is kept.
        if (ContainsKey(Key1, Key2))
            return false;

        if (!base.ContainsKey(Key1))
            base[Key1] = new Dictionary<TKey2, TValue>();

        base[Key1][Key2] = Value;
        return true;
    }

    public bool Remove(TKey1 Key1, TKey2 Key2)
    {
        if (!ContainsKey(Key1, Key2))
            return false;

        base[Key1].Remove(Key2);

        // The major key is removed along with its last minor key, so no empty inner dictionaries
        // remain.
        if (base[Key1].Count <= 0)
        {
            //Key2가 모두 삭제되어 있으므로 Key1도 삭제한다.
            base.Remove(Key1);
        }

        return true;
    }

    /// <summary>
    /// This hides the base Clear with new. Inner dictionaries are emptied first, so any reference
    /// still held to one also sees it empty.
    /// </summary>
    public new void Clear()
    {
        foreach (KeyValuePair<TKey1, Dictionary<TKey2, TValue>> kData in this)
        {
            Dictionary<TKey2, TValue> innerDict = kData.Value;

            if (innerDict != null)
                innerDict.Clear();
        }

        base.Clear();
    }   

    /// <summary>
    /// 주원본 및 종속된 키로 값을 찾아 리턴
    /// 만약 키가 없는 경우, false와 함께 null(혹은 Default 값) 리턴
    /// </summary>   
    public bool TryGetValue(TKey1 Key1, TKey2 Key2, out TValue Value)
    {
        if (!ContainsKey(Key1, Key2))
        {
            Value = default(TValue);
            return false;
        }

        Value = base[Key1][Key2];
        return true;
    }

    /// <summary>
    /// 주원본 및 종속키 포함여부
    /// </summary>   
    public bool ContainsKey(TKey1 Key1, TKey2 Key2)
    {
        if (!base.ContainsKey(Key1))
            return false;

        if (!base[Key1].ContainsKey(Key2))
            return false;

        return true;
    }
}
