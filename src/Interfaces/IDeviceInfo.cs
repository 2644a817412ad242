/*
 * Contract that returns the device details as one DeviceDetails model per call.
 */
using melvoza.Models;

namespace melvoza.Interfaces
{
	public interface IDeviceInfo
	{
		DeviceDetails GetDeviceDetails();
	}
}
