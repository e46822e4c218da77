/*
 * Client for the IAdmin service contract, built on SmsClient with its net.tcp binding for the
 * given address.
 */
using System;
using System.ServiceModel;
using PeltaTro.Sms;

namespace OblaDor.Sms.XClient
{
	public class AdminClient : SmsClient<IAdmin>
	{
	    public AdminClient(EndpointAddress address)
			: base(SmsClient<IAdmin>.CreateBinding(address.Uri), address)
	    {
	    }

	}
}
