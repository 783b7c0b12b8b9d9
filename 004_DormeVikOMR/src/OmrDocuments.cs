/*
 * Ordered list of documents, which the report renders in list order.
 */
using System.Collections.Generic;

namespace DormeVik.OMR
{
    public class OmrDocuments : List<OmrDocument>
    {

    }
}
