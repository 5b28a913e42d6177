/*
 * Stores and loads game data as XML files, either plain at the given path or DES-encrypted at the
 * same path with ".enc" appended. Writes that go through WriteToFile are skipped unless
 * isSavingAllowed reports a permitted tutorial state, while the Forced variants always write.
 * ReadFromFile first converts any plain file it finds into the encrypted form and then always
 * reads from the ".enc" file. Both directions build the provider with the same key and IV, so a
 * file written here can only be read back by code using matching values.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using System.Security.Cryptography;

public class SaveHandler 
{
	
	/// <summary>
	/// Writes objectToWrite to pathToWrite + ".enc" only when isSavingAllowed is true; otherwise it
	/// returns without touching the disk and without any error.
	/// </summary>
	public static void WriteToFile <T1>(T1 objectToWrite, string pathToWrite) 
	{
		if ( isSavingAllowed )
		{
			Debug.LogWarning("Saved " + pathToWrite);
			
			// FileMode.Create truncates an existing ".enc" file, so each save fully replaces the
			// previous one.
			using (FileStream stream = new FileStream(pathToWrite + ".enc", FileMode.Create, FileAccess.Write))
		    {	
				XmlSerializer serializer = new XmlSerializer(typeof(T1));
				
				// using DES encryption. The key must be 8 chars.
				DESCryptoServiceProvider failProvider = new DESCryptoServiceProvider();
				failProvider.Key = Encoding.ASCII.GetBytes("ABCDEFGH");
				failProvider.IV = Encoding.ASCII.GetBytes("ABCDEFGH");
				
				// Closing the CryptoStream below writes the final padded DES block, so it has to
				// close before the file stream or the file ends up truncated.
				CryptoStream crStream = new CryptoStream(stream, failProvider.CreateEncryptor(), 
				                                         CryptoStreamMode.Write);
				
				// serializing the object, saving to the cryptostream. Cryptostream saves to stream.
				serializer.Serialize(crStream, objectToWrite);
				
				// close the cryptostream, we're done
				crStream.Close();
				
				// close the file
				stream.Close();
				
			}
			
			// Remove the old, unencrypted file if it exists.
			if ( File.Exists(pathToWrite) ) File.Delete(pathToWrite);
			
		}
	}
	
	
	public static bool FileExists( string filePath )
	{
		// True if either the plain or the encrypted variant exists, matching the two forms
		// ReadFromFile accepts.
		return File.Exists(filePath) || File.Exists( filePath + ".enc" );
	}
	
	/// <summary>
	/// Writes plain, unencrypted XML directly at pathToWrite, with no ".enc" suffix and no check of
	/// isSavingAllowed.
	/// </summary>
	public static void WriteToFileForced <T1>(T1 objectToWrite, string pathToWrite) 
	{
		Debug.LogWarning("Saved forcefully " + pathToWrite);
		
		using (FileStream stream = new FileStream(pathToWrite, FileMode.Create, FileAccess.Write))
	    {	
			XmlSerializer serializer = new XmlSerializer(typeof(T1));
			
			serializer.Serialize(stream, objectToWrite);
			
		    stream.Flush();
			
			stream.Close();
			
			
		}
	}
	
	/// <summary>
	/// Same encrypted write as WriteToFile but without the isSavingAllowed gate; ReadFromFile
	/// relies on this so it can convert old files during any tutorial state.
	/// </summary>
	public static void WriteToFileForcedCrypt <T1>(T1 objectToWrite, string pathToWrite) 
	{
		Debug.LogWarning("Saved forcefully " + pathToWrite);
		
		Debug.LogWarning("Saved " + pathToWrite);
		
		using (FileStream stream = new FileStream(pathToWrite + ".enc", FileMode.Create, FileAccess.Write))
	    {	
			XmlSerializer serializer = new XmlSerializer(typeof(T1));
			
			
			// using DES encryption. The key must be 8 chars.
			DESCryptoServiceProvider failProvider = new DESCryptoServiceProvider();
			failProvider.Key = Encoding.ASCII.GetBytes("ABCDEFGH");
			failProvider.IV = Encoding.ASCII.GetBytes("ABCDEFGH");
			
			CryptoStream crStream = new CryptoStream(stream, failProvider.CreateEncryptor(), 
			                                         CryptoStreamMode.Write);
			
			
			
			// serializing the object, saving to the cryptostream. Cryptostream saves to stream.
			serializer.Serialize(crStream, objectToWrite);
			
			
			// close the cryptostream, we're done
			crStream.Close();
			
			// close the file
			stream.Close();
			
			
		}
		
		// Remove the old, unencrypted file if it exists.
		if ( File.Exists(pathToWrite) )
		{
			// Finding a plain file means the player has save data in the older format, so the
			// tutorial is marked finished before that file is removed.
			if ( TutorialAgent.state != TutorialState.TUTORIAL_FINISHED )
			{
				Debug.LogWarning("Skipping tutorial because player had old files");
				TutorialAgent.SetState( TutorialState.TUTORIAL_FINISHED );
			}
			
			
			File.Delete(pathToWrite);	
		} 
	}

	#pragma warning disable 162

	/// <summary>
	/// Returns the object stored at pathToRead; a plain file at that path is first rewritten as
	/// ".enc" and deleted, so later reads only see the encrypted form.
	/// </summary>
	public static T1 ReadFromFile <T1> (string pathToRead) 
	{
		
		// Convert an existing non encrypted Xml file to an encrypted one       
		if ( File.Exists(pathToRead) )
		{
			using (FileStream stream = new FileStream(pathToRead, FileMode.Open, FileAccess.Read))
		    {	
				XmlSerializer serializer = new XmlSerializer(typeof(T1));
				T1 obj = (T1) serializer.Deserialize(stream);
				
			    stream.Flush();
				
				stream.Close();
				
				// This call also deletes the plain file and may set the tutorial state, so the
				// next ReadFromFile on this path skips this branch.
				WriteToFileForcedCrypt<T1>(obj, pathToRead);
				
				Debug.Log ("Wrote new " + pathToRead + ".enc" );
				
			}

		
		}
		
		
		// FileMode.Open throws FileNotFoundException when no ".enc" file exists, so callers are
		// expected to check FileExists first.
		using (FileStream stream = new FileStream(pathToRead + ".enc", FileMode.Open, FileAccess.Read))
	    {	
			// using DES encryption. The key must be 8 chars.
			DESCryptoServiceProvider failProvider = new DESCryptoServiceProvider();
			failProvider.Key = Encoding.ASCII.GetBytes("ABCDEFGH");
			failProvider.IV = Encoding.ASCII.GetBytes("ABCDEFGH");
			
			CryptoStream crStream = new CryptoStream(stream, failProvider.CreateDecryptor(), 
			                                         CryptoStreamMode.Read);
			
			StreamReader reader = new StreamReader(crStream);
			
			XmlSerializer serializer = new XmlSerializer(typeof(T1));
			
			// Deserializes straight from the decrypting stream; the XML type must match the T1 the
			// file was written with.
			T1 obj = (T1) serializer.Deserialize(crStream);
			
			
			reader.Close();
			
			
			stream.Close();
			
			return obj;
		}
		
	}
	#pragma warning restore 162
	
	
	/// <summary>
	/// True for TUTORIAL_FINISHED and for the seven listed popup states; every other tutorial state
	/// returns false and turns WriteToFile into a no-op.
	/// </summary>
	public static bool isSavingAllowed
	{
		get
		{
			if ( TutorialAgent.state == TutorialState.TUTORIAL_FINISHED ) return true;
			
			if (TutorialAgent.state == TutorialState.TUTORIAL_START 
			|| TutorialAgent.state == TutorialState.BUILD_CATBASKET_POPUP 
			|| TutorialAgent.state == TutorialState.START_COMBAT_POPUP
			|| TutorialAgent.state == TutorialState.BUILD_DOGHOUSE_POPUP
			|| TutorialAgent.state == TutorialState.TRAIN_MORE_CATS_POPUP
			|| TutorialAgent.state == TutorialState.TRAIN_COMPLETE_POPUP
			|| TutorialAgent.state == TutorialState.CONTINUE_YOUR_LIFE_POPUP )
			{
				return true;
			}
			return false;
		}
	}
	
}
