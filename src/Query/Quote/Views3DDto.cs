/*
 * Holds the 3D view images alongside an error message string.
 */
using System;

namespace ALTENOR.Query.Quote
{
    [Serializable]
    public class Views3DDto
    {
        public ViewImageDto[] Views { get; set; }
        public string ErrorMessage { get; set; }
    }
}
