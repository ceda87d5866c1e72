using System.Text;

public static class Md5
{
	// The lower-case hex MD5 of the text's UTF-8 bytes, as the backend checks it.
	public static string Sum(string text)
	{
		byte[] hash = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(text));
		StringBuilder hex = new StringBuilder();
		foreach (byte b in hash)
			hex.Append(b.ToString("x2"));
		return hex.ToString();
	}
}
