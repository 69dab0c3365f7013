/*
 * Checks for a 32-bit process, wrapper version 1400, and CRC-16 results of 0x4B37 for "123456789"
 * and 0xFFFF for zero bytes.
 */
using System.Text;
using Xunit;

public unsafe class VersionTests
{
	[Fact]
	public void WersjaICrc16()
	{
		Assert.Equal(4, sizeof(System.IntPtr));
		Assert.Equal(1400, Module1.NeXCenyImpWrapGetVersion());
		fixed (byte* bytes = Encoding.ASCII.GetBytes("123456789"))
		{
			Assert.Equal(0x4B37, Module1.ComputeCrc16(bytes, 9));
			Assert.Equal(0xFFFF, Module1.ComputeCrc16(bytes, 0));
		}
	}
}
