/*
 * Callback receiving the collection of ServiceDescription values from a completed search.
 */
using System.Collections.Generic;
namespace CalbeVo.Net
{
    public delegate void SearchCompleted(IEnumerable<ServiceDescription> allAddressesFound);
}
