/*
 * Represents a dotted version number as an array of integer parts and orders such numbers
 * numerically, part by part. Text is split on dots and each trimmed part is parsed as an int,
 * while null or empty text gives the single part 0. All comparisons go through Compare, which pads
 * the shorter array with zeros, so 1.2 equals 1.2.0, and a null operand makes every comparison
 * false. Serialization stores the dotted text and parses it back.
 */
namespace Else.Base.Types
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Runtime.Serialization;
  using System.Text;

  [Serializable]
  public sealed class Version: IComparable, IComparable<Version>, IEquatable<Version>, ISerializable, ICloneable
  {
    #region membervariables

    /// <summary>
    /// Never empty: every constructor path leaves at least one part.
    /// </summary>
    private int[] version = new int[1];

    #endregion membervariables

    #region construction

    /// <summary>
    /// Throws if a dot-separated part is not an integer, for example "1.x", or "1..2" with its
    /// empty middle part.
    /// </summary>
    public Version(string strVersion)
    {
      version = ParseText(strVersion);
    }

    public Version(int[] version)
    {
      // A null or empty array falls back to the single part 0.
      this.version = version != null && version.Length > 0 ? version : new int[1];
    }

    /// <summary>
    /// The first part is required, so new Version(4, 2, 1) gives 4.2.1 and new Version(4) gives
    /// just 4.
    /// </summary>
    public Version(int arg1, params int[] args)
    {
      this.version = new int[args.Length + 1];
      this.version[0] = arg1;
      for (var i = 0; i < args.Length; i++)
      {
        this.version[i + 1] = args[i];
      }
    }

    #endregion construction

    #region properties

    public int[] Values
    {
      get
      {
        // Returns a copy, so callers cannot change this version's parts through it.
        return this.version.ToArray();
      }
    }

    #endregion properties

    #region methods

    public Version ToLength(int len)
    {
      var intArr = new int[len];
      for (var i = 0; i < len; i++)
      {
        if (i < this.version.Length)
        {
          intArr[i] = this.version[i];
        }
        else
        {
          intArr[i] = 0;
        }
      }
      return new Version(intArr);
    }

    /// <summary>
    /// Trailing zeros are kept, so parts 1, 0, 0 give "1.0.0".
    /// </summary>
    public override string ToString()
    {
      var result = new StringBuilder();
      foreach (var item in this.version)
      {
        if (result.Length > 0)
        {
          result.Append('.');
        }
        result.Append(item);
      }

      return result.ToString();
    }

    /// <summary>
    /// Checks only the first parts numbers, with no zero padding: 1.2 and 1.2.0 match for parts 2
    /// but not for parts 3, because 1.2 is too short.
    /// </summary>
    public bool Equals(Version other, int parts)
    {
      if (other == null)
      {
        return false;
      }

      var intArr1 = this.Values;
      var intArr2 = other.Values;

      if (intArr1.Length < parts || intArr2.Length < parts)
      {
        return false;
      }

      for (var i = 0; i < parts; i++)
      {
        if (intArr1[i] != intArr2[i])
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Zero padding makes 1.2 equal 1.2.0, and a null or non-Version argument gives false. The ==
    /// operator is not overloaded, so it still compares references.
    /// </summary>
    public override bool Equals(object obj)
    {
      var other = obj as Version;
      return Compare(this, other, delegate(int[] ia1, int[] ia2)
      {
        for (var i = 0; i < ia1.Length; i++)
        {
          if (ia1[i] != ia2[i])
          {
            return false;
          }
        }
        return true;
      });
    }

    #endregion methods

    #region operators

    /// <summary>
    /// The first differing part decides, and it is compared as a number, so 1.2 &lt; 1.10 is true
    /// because 2 &lt; 10. Equal versions give false.
    /// </summary>
    public static bool operator < (Version v1, Version v2)
    {
      return Compare(v1, v2, delegate(int[] ia1, int[] ia2)
      {
        for (var i = 0; i < ia1.Length; i++)
        {
          if (ia1[i] != ia2[i])
          {
            return ia1[i] < ia2[i];
          }
        }
        return false;
      });
    }

    /// <summary>
    /// Uses the same walk as &lt;, but equal versions, including 1.2 and 1.2.0, give true.
    /// </summary>
    public static bool operator <= (Version v1, Version v2)
    {
      return Compare(v1, v2, delegate(int[] ia1, int[] ia2)
      {
        for (var i = 0; i < ia1.Length; i++)
        {
          if (ia1[i] != ia2[i])
          {
            return ia1[i] < ia2[i];
          }
        }
        return true;
      });
    }

    public static bool operator > (Version v1, Version v2)
    {
      return Compare(v1, v2, delegate(int[] ia1, int[] ia2)
      {
        for (var i = 0; i < ia1.Length; i++)
        {
          if (ia1[i] != ia2[i])
          {
            return ia1[i] > ia2[i];
          }
        }
        return false;
      });
    }

    public static bool operator >= (Version v1, Version v2)
    {
      return Compare(v1, v2, delegate(int[] ia1, int[] ia2)
      {
        for (var i = 0; i < ia1.Length; i++)
        {
          if (ia1[i] != ia2[i])
          {
            return ia1[i] > ia2[i];
          }
        }
        return true;
      });
    }

    /// <summary>
    /// Null maps to null instead of throwing.
    /// </summary>
    public static implicit operator string(Version v)
    {
      if (v == null)
      {
        return null;
      }
      return v.ToString();
    }

    public static explicit operator Version(string s)
    {
      return new Version(s);
    }

    #endregion operators

    #region static methods

    public static Version Parse(string strVersion)
    {
      var intArr = new int[1];
      if (!string.IsNullOrEmpty(strVersion))
      {
        var strParts = strVersion.Split('.');
        intArr = new int[strParts.Length];
        for (var i = 0; i < strParts.Length; i++)
        {
          intArr[i] = int.Parse(strParts[i].Trim());
        }
      }
      return new Version(intArr);
    }

    /// <summary>
    /// Stops at the first part that fails int.TryParse and returns false with version left null.
    /// Null or empty text succeeds with version 0.
    /// </summary>
    public static bool TryParse(string strVersion, out Version version)
    {
      version = null;
      var intArr = new int[1];
      if (!string.IsNullOrEmpty(strVersion))
      {
        var strParts = strVersion.Split('.');
        intArr = new int[strParts.Length];
        for (var i = 0; i < strParts.Length; i++)
        {
          if (!int.TryParse(strParts[i].Trim(), out intArr[i]))
          {
            return false;
          }
        }
      }
      version = new Version(intArr);
      return true;
    }

    private static int[] ParseText(string strVersion)
    {
      var intArr = new int[1];
      if (!string.IsNullOrEmpty(strVersion))
      {
        var strParts = strVersion.Split('.');
        intArr = new int[strParts.Length];
        for (var i = 0; i < strParts.Length; i++)
        {
          intArr[i] = int.Parse(strParts[i].Trim());
        }
      }
      return intArr;
    }

    /// <summary>
    /// Returns false whenever either side is null, including two nulls, so every operator and
    /// Equals is false for null. Array.Resize only replaces the local references, so the instances'
    /// own arrays are not changed.
    /// </summary>
    private static bool Compare(Version v1, Version v2, Func<int[], int[], bool> comparer)
    {
      if (v1 == null && v2 == null)
      {
        return false;
      }
      if (v1 == null || v2 == null)
      {
        return false;
      }

      var ia1 = v1.version;
      var ia2 = v2.version;

      Array.Resize(ref ia1, Math.Max(v1.version.Length, v2.version.Length));
      Array.Resize(ref ia2, Math.Max(v1.version.Length, v2.version.Length));

      return comparer(ia1, ia2);
    }

    private static bool Comparer(int[] ia1, int[] ia2, Func<int[], int[], bool> comparer)
    {
      return comparer(ia1, ia2);
    }

    #endregion static methods

    #region implementation IComparable

    public int CompareTo(object obj)
    {
      return this.CompareTo(obj as Version);
    }

    #endregion implementation IComparable

    #region implementation IComparable<Version>

    /// <summary>
    /// A null argument makes this instance the larger one. Otherwise the padded comparison decides,
    /// so 1.2 against 1.2.0 gives 0.
    /// </summary>
    public int CompareTo(Version other)
    {
      if (other == null || other < this)
      {
        return 1;
      }
      if (other > this)
      {
        return -1;
      }
      return 0;
    }

    #endregion implementation IComparable<Version>

    #region implementation IEquatable<Version>

    public bool Equals(Version other)
    {
      return Compare(this, other, delegate(int[] ia1, int[] ia2)
      {
        for (var i = 0; i < ia1.Length; i++)
        {
          if (ia1[i] != ia2[i])
          {
            return false;
          }
        }
        return true;
      });
    }

    #endregion implementation IEquatable<Version>

    #region implementation ISerializable

    private Version(SerializationInfo info, StreamingContext context)
    {
      this.version = ParseText((string)info.GetValue("version", typeof(string)));
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue("version", ToString());
    }

    #endregion implementation ISerializable

    #region implementation ICloneable

    public object Clone()
    {
      return new Version(this.version);
    }

    #endregion implementation ICloneable

    #region implementation object

    public override int GetHashCode()
    {
      // Trailing zeros are dropped before hashing, so 1.2 and 1.2.0, which Equals treats as equal,
      // get the same hash code.
      return string.Join(".", this.version.Reverse().SkipWhile(i => i == 0).Reverse()).GetHashCode();
    }

    #endregion implementation object
  }
}
