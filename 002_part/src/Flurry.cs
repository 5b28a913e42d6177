using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using UnityEngine;

public class Flurry
{
#if UNITY_EDITOR
#elif UNITY_IPHONE
	[DllImport ("__Internal")]
	static extern void Flurry_Init(string _applicationID);

    [DllImport ("__Internal")]
	static extern void	Flurry_LogEvent(string _eventID, IntPtr _Params, int _Count, bool _Timed);

    [DllImport ("__Internal")]
	static extern void Flurry_EndEvent(string _eventID, IntPtr _Params, int _Count);
#else
#endif

    public static void initialize(string _applicationID)
    {
        if( Application.isEditor )
        {
            UnityEngine.Debug.Log("Flurry:initialzie");
        }
        else
        {
        }
	}
	
	public static void logEvent( string _eventID )
	{
        if( Application.isEditor )
		{
            UnityEngine.Debug.Log("Flurry:logEvent");
		}
        else
        {
        }
	}
	
	public static void logEvent( string _eventID, Dictionary<string, string> _params )
	{
        if( Application.isEditor )
		{
            UnityEngine.Debug.Log("Flurry:logEvent");
		}
        else
        {
        }
	}
	
	public static void beginTimedEvent( string _eventID )
	{
        if( Application.isEditor )
		{
            UnityEngine.Debug.Log("Flurry:beginTimedEvent");
		}
        else
        {
        }
	}

	public static void beginTimedEvent(string _eventID, Dictionary<string, string> _params)
	{
        if( Application.isEditor )
		{
            UnityEngine.Debug.Log("Flurry:beginTimedEvent");
		}
        else
        {
        }
	}
	
	public static void endTimedEvent( string _eventID )
	{
        if( Application.isEditor )
		{
            UnityEngine.Debug.Log("Flurry:endTimedEvent");
		}
        else
        {
        }
	}

	public static void endTimedEvent(string _eventID, Dictionary<string, string> _params)
	{
        if( Application.isEditor )
		{
            UnityEngine.Debug.Log("Flurry:endTimedEvent");
		}
        else
        {
        }
	}

	private static IntPtr ParamsToIntPtr(Dictionary<string, string> _params)
	{
		int Size = _params.Count*2;
		IntPtr[] stringPointers = new IntPtr[Size];
		
		int i = 0;
		foreach(KeyValuePair<string, string> valuePair in _params)
		{
			stringPointers[i*2] = Marshal.StringToCoTaskMemAnsi (valuePair.Key);
			stringPointers[i*2+1] = Marshal.StringToCoTaskMemAnsi (valuePair.Value);
			i++;
		}
		
		IntPtr _return = Marshal.AllocCoTaskMem(IntPtr.Size*Size);
		Marshal.Copy(stringPointers, 0, _return, Size);
		
		return _return;
	}
	
	
	private static void FreeParamsIntPtr(IntPtr _params, int _Size)
	{
		int Size = _Size*2;
		
		IntPtr[] stringPointers = new IntPtr[Size];
		Marshal.Copy(_params, stringPointers, 0, Size);
		
		for(int i = 0; i < _Size; i++)
		{
			Marshal.FreeCoTaskMem( stringPointers[i*2] );
			Marshal.FreeCoTaskMem( stringPointers[i*2+1] );
		}
		
		Marshal.FreeCoTaskMem( _params );
	}
}
