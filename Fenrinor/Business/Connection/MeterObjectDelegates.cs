/*
 * Declares callback signatures for connection code: building a meter function tree, and reporting
 * a read result, a read error or whether a write succeeded.
 */
using Fenrinor.UserGroupDatabase.Business;
using Fenrinor.ConnectionFramework;
using Fenrinor.MeterDatabase.Business;



namespace Fenrinor.Business.Connection
{
	/// <summary>
	/// Build Meter Function Tree
	/// </summary>
	public delegate void MeterFunctionTreeBuild( MeterFunctionTree tree );

	public delegate void ValueReadHandler( ReadOrWriteResult result );
    
    public delegate void ReadErrorHandler( ErrorObject e );
	
    public delegate void ValueWrittenHandler( bool success );

}
