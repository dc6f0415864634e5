// Stand-in for TELTATRO.ReplicatedFileSystemKit: RfsNativeFileSystem, the plain file system under a root folder.
using TELTATRO.CoreKit;

namespace TELTATRO.ReplicatedFileSystemKit
{
	public class RfsNativeFileSystem
	{
		public RfsNativeFileSystem(IUrl root)
		{
			Root = root;
		}

		public IUrl Root { get; }
	}
}
