/*
 * Translator derives from EditorBase and adds no members of its own.
 */
using DormeVik.OMR;
using DormeVik.OMR.Analysis;

using Imaging = DormeVik.OMR.Imaging;

namespace OmrScanner.ResponseEditor
{
	internal class Translator : EditorBase
	{
		internal Translator()
		{
		}
	}

}
