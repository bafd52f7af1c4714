using UnityEngine;

/*
 * FileIO is a handy class to have for reading simple text files.
 */
public class FileIO
{
    static string basepath = string.Empty;
    
    public static string ReadFromFile(string filename) {
        string path = basepath + filename;
        TextAsset file = (TextAsset) Resources.Load( path, typeof(TextAsset) );
        return ReadFromFile( file );
    }
    
    public static string ReadFromFile(TextAsset file) {
        // A missing file is logged and reads as empty text.
        if( ! file ) { Debug.LogError( "missing txt file." ); return string.Empty; }
        return file.text;
    }
}
