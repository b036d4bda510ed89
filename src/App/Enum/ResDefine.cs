namespace App.Enum
{
	// names of scene resources
	public static class ResDefine
	{
		public const string LOCAL_OBJECT = "__local_object";	// parent of the pooled objects in use in the scene (Scene.GoLocal)
	}
}
