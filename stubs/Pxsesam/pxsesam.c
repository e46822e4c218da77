/* Stand-in for Pxsesam.dll, the SESAM-Vitale device library (Pyxvital): only the call the suite
   makes, pxGetPyxvitalPath, which gives the folder Pyxvital is installed in. This machine has no
   Pyxvital: the folder is the one named by the PYXVITAL_PATH environment variable, and NULL (no
   install) when it is not set. */
#include <stdlib.h>

const char *pxGetPyxvitalPath(void)
{
    return getenv("PYXVITAL_PATH");
}
