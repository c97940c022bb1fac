using UnityEngine;
using System;
using System.Text;

/// <summary>
/// Stores arrays in PlayerPrefs as one delimited string per key. Numbers and bools are joined with
/// '|', and strings with a newline unless another separator is given. A value that contains the
/// separator comes back as extra elements.
/// </summary>
public static class PlayerPrefsX 
{ 
     public static bool SetVector3 ( string key , Vector3 vector ) 
     {
         // Written as a three-element float array, so GetFloatArray on the same key returns x, y,
         // z.
         return PlayerPrefsX.SetFloatArray(key, new float[]{ vector.x, vector.y, vector.z });
	}

	

	public static Vector3 GetVector3(string key)
	{
		float[] floatArray = PlayerPrefsX.GetFloatArray(key);

		// A missing key reads as an empty array, so a missing or short entry gives Vector3.zero
		// instead of throwing.
		if (floatArray.Length<3)
			return Vector3.zero;

		return new Vector3(floatArray[0], floatArray[1], floatArray[2]);
	}



	/// <summary>
    /// Sets an array of bool to the PlayerPrefs.
    /// </summary>
    /// <param name="key">
    /// A <see cref="System.String"/>
    /// </param>
    /// <param name="boolArray">
    /// A <see cref="System.Boolean"[]"/>
    /// </param>
	public static bool SetBoolArray ( string key , params bool[] boolArray ) 
	{ 
		// An empty array is never written: the key keeps its previous value, or stays absent, and
		// false is returned. Removing a stored array needs PlayerPrefs.DeleteKey.
		if ( boolArray.Length == 0 )
			return false;

		StringBuilder thisStringBuilder = new StringBuilder();

		// A separator follows every element but the last, e.g. {true, false} becomes "True|False".
		for ( int i = 0 ; i < boolArray.Length - 1 ; i++ )
			thisStringBuilder.Append( boolArray[ i ] ).Append("|");
	    
        thisStringBuilder.Append( boolArray[ boolArray.Length - 1 ] );

		try
		{

			PlayerPrefs.SetString( key , thisStringBuilder.ToString() );

		} 

		catch ( Exception ex )
		{ 

			Debug.Log(ex);
			return false; 

		} 

		return true; 
	 } 

	
	 /// <summary>
	 /// Gets an array of bool from the PlayerPrefs.
	 /// </summary>
	 /// <param name="key">
	 /// A <see cref="System.String"/>
	 /// </param>
	 /// <returns>
	 /// A <see cref="System.Boolean"[]"/>
	 /// </returns>

	 public static bool[] GetBoolArray ( string key ) 
	 { 
		 if ( PlayerPrefs.HasKey( key ) )
			 {
            
		        string[] thisArray = PlayerPrefs.GetString( key ).Split( "|"[0] );

               	bool[] boolValue = new bool[thisArray.Length];

		        for ( int i = 0 ; i < thisArray.Length ; i++ )
			{
            	// Convert.ToBoolean accepts "True" or "False" in any case. Any other text throws
            	// FormatException, which is not caught here.
            	boolValue[ i ] = System.Convert.ToBoolean( thisArray[ i ] );
			}
        
		        return boolValue;
			}

		 else
       	  	{
               return new bool[0];
         	} 

	 }


	 /// <summary>
	 /// Gets an array of bool from the PlayerPrefs.
	 /// </summary>
	 /// <param name="key">
	 /// A <see cref="System.String"/>
	 /// </param>
	 /// <returns>
	 /// A <see cref="System.Boolean"[]"/>
	 /// </returns>
	 public static bool[] GetBoolArray ( string key , bool defaultValue , int defaultSize ) 
	 { 
		// The default is used only when the key is absent. A stored array comes back at its stored
		// length and is not padded to defaultSize.
		if (PlayerPrefs.HasKey(key))
			 {
		        return PlayerPrefsX.GetBoolArray(key);
			}

		 else
		{
               	bool[] boolArray = new bool[defaultSize];

               for (int i = 0; i < defaultSize; i++)
               {
                   boolArray[i] = defaultValue;
               }

               return boolArray;
           } 
	}

    
    #region int

    /// <summary>
    /// Sets an array of int to the PlayerPrefs.
    /// </summary>
    /// <param name="key">
    /// A <see cref="System.String"/>
    /// </param>
    /// <param name="intArray">
    /// A <see cref="System.Int32[]"/>
    /// </param>
	public static bool SetIntArray ( string key , params int[] intArray ) 
	{ 
	  if ( intArray.Length == 0 )
			return false;

		StringBuilder thisStringBuilder = new StringBuilder();

		for ( int i = 0 ; i < intArray.Length - 1 ; i++ )
			thisStringBuilder.Append( intArray[ i ] ).Append("|");
	    
        thisStringBuilder.Append( intArray[ intArray.Length - 1 ] );

		try
		{

			PlayerPrefs.SetString( key , thisStringBuilder.ToString() );

		} 

		catch ( Exception ex )
		{ 

			Debug.Log(ex);
			return false; 

		} 

		return true; 
	}

    /// <summary>
    /// Gets an array of int from the PlayerPrefs.
    /// </summary>
    /// <param name="key">
    /// A <see cref="System.String"/>
    /// </param>
	/// <returns>
    /// A <see cref="System.Int32[]"/>
    /// </returns>
	 public static int[] GetIntArray ( string key ) 
	 { 
		 if ( PlayerPrefs.HasKey( key ) )
			 {
            
		        string[] thisArray = PlayerPrefs.GetString( key ).Split( "|"[0] );

               	int[] intValue = new int[thisArray.Length];

		        for ( int i = 0 ; i < thisArray.Length ; i++ )
			{
            	// Throws FormatException or OverflowException on a piece that is not a valid int,
            	// including an empty stored string.
            	intValue[ i ] = System.Convert.ToInt32( thisArray[ i ] );
			}
        
		        return intValue;
			}

		 else
       	  	{
               return new int[0];
         	} 
	 }

	 /// <summary>
	 /// Gets an array of int from the PlayerPrefs.
	 /// </summary>
	 /// <param name="key">
	 /// A <see cref="System.String"/>
	 /// </param>
	 /// <returns>
	 /// A <see cref="System.Int32[]"/>
	 /// </returns>
	 public static int[] GetIntArray ( string key , int defaultValue , int defaultSize ) 
	 { 
		if (PlayerPrefs.HasKey(key))
			 {
		        return PlayerPrefsX.GetIntArray(key);
			}

		 else
		{
               	int[] intArray = new int[defaultSize];

               for (int i = 0; i < defaultSize; i++)
               {
                   intArray[i] = defaultValue;
               }

               return intArray;
           } 
	}

    #endregion

    #region float

    /// <summary>
    /// Sets an array of float to the PlayerPrefs.
    /// </summary>
    /// <param name="key">
    /// A <see cref="System.String"/>
    /// </param>
    /// <param name="floatArray">
    /// A <see cref="System.Single[]"/>
    /// </param>
	public static bool SetFloatArray ( string key , params float[] floatArray ) 
	{ 
	  if ( floatArray.Length == 0 )
			return false;

		StringBuilder thisStringBuilder = new StringBuilder();

		// Floats are formatted with the current culture and read back by Convert.ToSingle with the
		// current culture. Writing and reading must therefore use the same culture, e.g. "1,5"
		// only parses where ',' is the decimal mark.
		for ( int i = 0 ; i < floatArray.Length - 1 ; i++ )
			thisStringBuilder.Append( floatArray[ i ] ).Append("|");
	    
        thisStringBuilder.Append( floatArray[ floatArray.Length - 1 ] );

		try
		{

			PlayerPrefs.SetString( key , thisStringBuilder.ToString() );

		} 

		catch ( Exception ex )
		{ 

			Debug.Log(ex);
			return false; 

		} 

		return true; 
	}

    	
	/// <summary>
	/// Gets an array of float from the PlayerPrefs.
	/// </summary>
    /// <param name="key">
    /// A <see cref="System.String"/>
    /// </param>
	/// <returns>
    /// A <see cref="System.Single[]"/>
    /// </returns>
	 public static float[] GetFloatArray(string key)
     { 
		 if ( PlayerPrefs.HasKey( key ) )
			 {
            
		        string[] thisArray = PlayerPrefs.GetString( key ).Split( "|"[0] );

               	float[] floatValue = new float[thisArray.Length];

		        for ( int i = 0 ; i < thisArray.Length ; i++ )
			{
            	floatValue[ i ] = System.Convert.ToSingle( thisArray[ i ] );
			}
        
		        return floatValue;
			}

		 else
       	  	{
               return new float[0];
         	} 
	 }

	 /// <summary>
	 /// Gets an array of float from the PlayerPrefs.
	 /// </summary>
	 /// <param name="key">
	 /// A <see cref="System.String"/>
	 /// </param>
	 /// <returns>
	 /// A <see cref="System.Single[]"/>
	 /// </returns>
	 public static float[] GetFloatArray(string key, float defaultValue, int defaultSize)
	 { 
		if (PlayerPrefs.HasKey(key))
			 {
		        return PlayerPrefsX.GetFloatArray(key);
			}

		 else
		{
               float[] floatArray = new float[defaultSize];

               for (int i = 0; i < defaultSize; i++)
               {
                   floatArray[i] = defaultValue;
               }

               return floatArray;
           } 
	}

    #endregion

    #region string[]

    /// <summary>
    /// Sets a array of string to the PlayerPrefs.
    /// </summary>
    /// <param name="key">
    /// A <see cref="System.String"/>
    /// </param>
    /// <param name="separator">
    /// A <see cref="System.Char"/>
    /// </param>
    /// <param name="stringArray">
    /// A <see cref="System.String[]"/>
    /// </param>
    public static bool SetStringArray(string key, char separator, params string[] stringArray)
    {
        if (stringArray.Length == 0)
            return false;

        try
        {
            // string.Join does not escape the separator, so {"a|b"} saved with '|' reads back as
            // {"a", "b"}.
            PlayerPrefs.SetString(key, string.Join(separator.ToString(), stringArray));
        }

        catch (Exception ex)
        {
            Debug.Log(ex);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Sets a array of string to the PlayerPrefs.
    /// </summary>
    /// <param name="key">
    /// A <see cref="System.String"/>
    /// </param>
    /// <param name="stringArray">
    /// A <see cref="System.String[]"/>
    /// </param>
	public static bool SetStringArray(string key, params string[] stringArray)
	{
       // The newline separator matches the one GetStringArray(key) splits on.
       return SetStringArray(key, "\n"[0],stringArray);
    }

    /// <summary>
    /// Gets an array of strings from the PlayerPrefs.
    /// </summary>
    /// <param name="key">
    /// A <see cref="System.String"/>
    /// </param>
    /// <param name="separator">
    /// A <see cref="System.Char"/>
    /// </param>
    /// <returns>
    /// A <see cref="System.String[]"/>
    /// </returns>
    public static string[] GetStringArray(string key, char separator)
    {
        if (PlayerPrefs.HasKey(key))
        {
            // Split always returns at least one element, so an empty stored string reads back as a
            // single empty string, not an empty array.
            return PlayerPrefs.GetString(key).Split(separator);
        }

        else
        {
            return new string[0];
        } 

    }

    /// <summary>
    /// Gets an array of strings from the PlayerPrefs.
    /// </summary>
    /// <param name="key">
    /// A <see cref="System.String"/>
    /// </param>
    /// <returns>
    /// A <see cref="System.String[]"/>
    /// </returns>
	 public static string[] GetStringArray ( string key ) 
	 { 
		 if ( PlayerPrefs.HasKey( key ) )
				return PlayerPrefs.GetString( key ).Split( "\n"[0] );

		 else
       	  	{
               return new string[0];
         	} 
	 }

	 /// <summary>
	 /// Gets an array of strings from the PlayerPrefs.
	 /// </summary>
	 /// <param name="key">
	 /// A <see cref="System.String"/>
	 /// </param>
	 /// <param name="separator">
	 /// A <see cref="System.Char"/>
	 /// </param>
	 /// <param name="defaultValue">
	 /// A <see cref="System.String"/>
	 /// </param>
	 /// <param name="defaultSize">
	 /// A <see cref="System.Int32"/>
	 /// </param>
	 /// <returns>
	 /// A <see cref="System.String[]"/>
	 /// </returns>

    public static string[] GetStringArray(string key, char separator, string defaultValue, int defaultSize)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetString(key).Split(separator);
        }
        else
        {
            string[] stringArray = new string[defaultSize];
            for (int i = 0; i < defaultSize; i++)
            {
                stringArray[i] = defaultValue;
            }

            return stringArray;
        }
    }

    public static string[] GetStringArray(string key, string defaultValue, int defaultSize) {
        // Uses the same newline separator as the two-argument SetStringArray.
        return PlayerPrefsX.GetStringArray(key, "\n"[0], defaultValue, defaultSize);
    }

    #endregion
}
