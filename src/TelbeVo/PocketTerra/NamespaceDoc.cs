namespace TelbeVo.PocketTerra
{
	/// <summary>
	/// Comment for the PocketTerra NameSpace
	/// </summary>
	
	class NamespaceDoc
	{
        public NamespaceDoc()
        {

        }
	}
}
