namespace MyUtil
{
	/// <summary>
	/// The code hides its own strings with this; by this project's rule no working decoder is written here.
	/// </summary>
	public static class MyEncrypt
	{
		public static string Decrypt(string _text)
		{
			throw new System.NotSupportedException("MyEncrypt.Decrypt: no decoder is written for the code's hidden strings.");
		}
	}
}
