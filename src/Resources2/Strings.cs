/*
 * Unscrambles one embedded byte array in place and then hands out 209 fixed slices of it as UTF-8
 * strings through parameterless accessors. Each accessor pairs one Cache slot with a byte offset
 * and length in Data. On its first call it passes those three numbers to Decode, which builds the
 * string, stores it in the slot and returns it; later calls return the stored string. The slices
 * sit end to end in Data with no gaps, in the same order as the cache slots, and the last one ends
 * at byte 2849. Data must be unscrambled before any slice is read, and the static constructor
 * ensures this because it runs before any static member is used.
 */
using System.Text;

namespace Resources2
{
    /// <summary>
    /// Every member is static, so no instance of this class is ever needed. Callers reach each
    /// string through the class name, and the layout attribute plays no part in how the strings are
    /// produced.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    internal class Strings
    {
        /// bytes for string literals
        internal static byte[] Data;
        /// strings initialize lazily
        internal static string[] Cache;
        
        /// <summary>
        /// Runs once per application domain, before the first use of Data, Cache or any accessor.
        /// That ordering guarantees the unscrambling loop has finished before Decode can read a
        /// byte. If this constructor threw, every later use of the class would fail with
        /// TypeInitializationException.
        /// </summary>
        static Strings()
        {
            // Sized to 209 slots, one per accessor, indexed 0 through 208. An accessor whose index
            // fell outside that range would throw IndexOutOfRangeException on its first cache
            // check.
            Cache = new string[209];
            // The literal is stored scrambled by position, so a byte only becomes text once the
            // loop below has passed over it. Reading Data between this assignment and the end of
            // the loop would return bytes that do not match any accessor's text.
            Data = new byte[] { 216, 206, 201, 205, 203, 221, 249, 195, 199, 219, 208, 196
                , 197, 211, 193, 193, 154, 254, 247, 255, 130, 129, 147, 130, 143, 149, 151, 147
                , 151, 236, 148, 232, 131, 134, 130, 218, 250, 238, 248, 232, 162, 231, 233, 242
                , 246, 230, 240, 230, 242, 187, 253, 235, 236, 240, 238, 179, 198, 242, 247, 177
                , 229, 227, 245, 246, 129, 203, 157, 135, 138, 138, 158, 139, 142, 140, 151, 164
                , 158, 151, 129, 134, 142, 158, 156, 217, 155, 145, 152, 221, 134, 146, 151, 209
                , 209, 140, 196, 136, 237, 235, 170, 188, 186, 239, 170, 162, 183, 173, 164, 225
                , 225, 188, 245, 184, 253, 146, 182, 173, 187, 173, 178, 188, 190, 243, 181, 163
                , 164, 184, 166, 251, 105, 111, 105, 125, 111, 116, 101, 67, 84, 66, 76, 72
                , 66, 7, 71, 74, 87, 86, 93, 87, 74, 122, 78, 79, 93, 65, 16, 74
                , 6, 74, 85, 87, 105, 111, 109, 111, 76, 110, 104, 45, 97, 107, 97, 115
                , 38, 117, 97, 99, 123, 124, 116, 116, 113, 111, 109, 110, 102, 102, 54, 54
                , 52, 41, 40, 250, 214, 222, 139, 215, 225, 139, 210, 226, 130, 222, 255, 142
                , 219, 223, 138, 226, 206, 153, 242, 224, 144, 196, 195, 147, 201, 204, 159, 204
                , 249, 22, 25, 5, 43, 59, 39, 58, 63, 58, 35, 57, 46, 55, 39, 53
                , 19, 41, 33, 61, 42, 62, 59, 45, 59, 59, 124, 60, 49, 39, 57, 62
                , 56, 119, 55, 58, 206, 206, 136, 132, 142, 212, 156, 208, 140, 230, 216, 209
                , 195, 196, 208, 192, 222, 155, 221, 213, 219, 210, 217, 211, 198, 250, 222, 199
                , 215, 219, 221, 209, 170, 232, 224, 232, 252, 238, 239, 249, 231, 241, 160, 232
                , 232, 167, 240, 228, 253, 213, 247, 185, 185, 162, 187, 212, 252, 229, 241, 253
                , 255, 243, 180, 246, 130, 138, 154, 136, 141, 155, 137, 159, 194, 134, 142, 149
                , 143, 147, 157, 172, 148, 141, 153, 149, 151, 155, 220, 156, 134, 135, 130, 209
                , 128, 150, 152, 128, 175, 142, 165, 185, 186, 182, 236, 185, 163, 164, 142, 174
                , 230, 162, 170, 161, 250, 175, 185, 190, 156, 190, 184, 253, 183, 189, 164, 184
                , 162, 174, 244, 167, 79, 77, 97, 71, 88, 78, 64, 68, 70, 3, 83, 85
                , 84, 78, 74, 66, 26, 82, 86, 25, 93, 80, 82, 78, 70, 65, 69, 82
                , 66, 88, 70, 27, 69, 101, 100, 112, 46, 127, 99, 126, 107, 119, 105, 119
                , 99, 39, 109, 107, 110, 126, 127, 124, 108, 108, 60, 124, 96, 118, 48, 112
                , 122, 123, 123, 98, 15, 15, 70, 31, 15, 3, 25, 8, 45, 19, 5, 19
                , 7, 19, 13, 10, 20, 91, 15, 22, 11, 19, 24, 93, 0, 22, 4, 4
                , 4, 25, 84, 20, 106, 37, 45, 46, 47, 59, 37, 59, 39, 99, 54, 32
                , 42, 50, 33, 39, 51, 106, 120, 54, 43, 43, 124, 50, 52, 115, 34, 48
                , 56, 48, 49, 55, 195, 153, 136, 198, 219, 219, 140, 194, 196, 131, 210, 192
                , 200, 192, 193, 199, 211, 207, 246, 204, 211, 159, 211, 200, 198, 147, 223, 215
                , 150, 197, 213, 219, 237, 238, 184, 184, 188, 188, 184, 184, 180, 180, 184, 184
                , 199, 197, 199, 193, 223, 221, 223, 209, 215, 213, 215, 209, 223, 221, 223, 193
                , 199, 197, 199, 193, 191, 189, 191, 177, 183, 181, 143, 133, 131, 145, 179, 132
                , 146, 199, 136, 128, 148, 156, 140, 145, 222, 147, 153, 142, 129, 211, 132, 153
                , 151, 153, 212, 135, 171, 175, 161, 177, 173, 167, 173, 191, 145, 166, 180, 149
                , 174, 162, 182, 160, 250, 178, 171, 249, 176, 176, 252, 174, 167, 176, 184, 241
                , 162, 191, 189, 187, 77, 11, 73, 90, 14, 93, 77, 73, 75, 91, 0, 78
                , 72, 66, 4, 75, 85, 79, 89, 77, 87, 80, 82, 79, 83, 87, 89, 73
                , 6, 6, 96, 93, 111, 43, 90, 104, 108, 102, 98, 32, 79, 106, 108, 109
                , 99, 117, 36, 113, 127, 104, 108, 57, 125, 126, 114, 61, 124, 124, 100, 49
                , 116, 114, 52, 112, 18, 14, 11, 28, 26, 10, 8, 77, 11, 13, 64, 0
                , 70, 16, 5, 28, 90, 8, 13, 26, 22, 95, 8, 21, 19, 7, 80, 24
                , 2, 4, 84, 7, 47, 56, 61, 37, 58, 60, 108, 44, 48, 38, 96, 49
                , 52, 40, 50, 36, 56, 55, 61, 58, 49, 49, 58, 52, 54, 54, 62, 50
                , 51, 7, 27, 6, 254, 202, 216, 217, 194, 198, 207, 204, 214, 202, 207, 207
                , 137, 205, 215, 202, 212, 247, 215, 218, 223, 203, 213, 210, 220, 255, 209, 194
                , 194, 226, 196, 209, 235, 255, 237, 202, 230, 234, 239, 230, 198, 226, 244, 228
                , 217, 254, 253, 252, 227, 181, 213, 212, 176, 251, 248, 222, 253, 253, 228, 244
                , 248, 227, 185, 193, 147, 155, 141, 155, 139, 130, 131, 153, 135, 144, 133, 147
                , 143, 134, 136, 141, 142, 143, 136, 195, 209, 208, 135, 205, 143, 201, 139, 192
                , 139, 216, 147, 144, 190, 158, 184, 173, 175, 187, 169, 155, 167, 177, 179, 168
                , 169, 169, 254, 232, 245, 137, 189, 180, 177, 171, 185, 142, 183, 161, 185, 176
                , 186, 236, 183, 186, 71, 91, 71, 71, 75, 65, 88, 2, 81, 70, 76, 68
                , 69, 83, 64, 64, 76, 82, 91, 92, 73, 86, 82, 89, 93, 68, 30, 73
                , 87, 90, 88, 118, 103, 111, 68, 96, 96, 106, 77, 127, 101, 112, 77, 96
                , 111, 105, 83, 108, 116, 127, 119, 110, 48, 103, 125, 112, 126, 65, 117, 124
                , 121, 99, 113, 53, 57, 14, 26, 0, 15, 3, 26, 92, 76, 85, 80, 26
                , 86, 26, 22, 81, 8, 10, 13, 44, 54, 77, 43, 37, 65, 7, 10, 72
                , 57, 71, 27, 5, 59, 46, 63, 51, 10, 37, 125, 124, 5, 58, 25, 11
                , 45, 19, 3, 19, 35, 104, 63, 12, 44, 48, 30, 40, 96, 101, 17, 30
                , 31, 54, 37, 58, 147, 220, 236, 248, 159, 152, 246, 201, 198, 219, 209, 202
                , 236, 195, 236, 195, 226, 142, 253, 244, 200, 222, 243, 220, 215, 129, 245, 219
                , 132, 142, 195, 220, 240, 205, 236, 189, 182, 204, 220, 190, 202, 242, 249, 224
                , 236, 242, 181, 196, 227, 226, 208, 222, 174, 199, 247, 222, 250, 226, 164, 163
                , 166, 174, 242, 224, 211, 138, 190, 152, 189, 192, 221, 183, 135, 165, 186, 209
                , 215, 150, 214, 177, 145, 206, 173, 158, 177, 173, 181, 203, 138, 161, 195, 222
                , 196, 163, 223, 158, 176, 169, 171, 147, 167, 139, 168, 148, 145, 144, 166, 238
                , 242, 134, 150, 176, 142, 157, 173, 225, 142, 240, 237, 136, 147, 238, 237, 161
                , 163, 187, 187, 162, 75, 89, 77, 7, 77, 64, 65, 94, 71, 64, 85, 83
                , 67, 68, 75, 72, 23, 95, 93, 91, 75, 88, 17, 90, 69, 30, 66, 84
                , 81, 26, 68, 66, 121, 123, 125, 101, 97, 120, 109, 127, 103, 45, 114, 114
                , 62, 55, 42, 51, 47, 53, 33, 45, 48, 46, 40, 54, 47, 46, 70, 66
                , 70, 120, 102, 97, 17, 91, 21, 71, 10, 3, 0, 91, 86, 17, 5, 6
                , 21, 17, 22, 86, 72, 85, 29, 1, 27, 95, 83, 14, 82, 92, 5, 81
                , 89, 4, 84, 90, 35, 113, 106, 107, 28, 42, 33, 34, 54, 38, 19, 36
                , 52, 46, 37, 41, 51, 63, 59, 54, 51, 60, 51, 51, 60, 54, 51, 37
                , 50, 62, 39, 54, 197, 197, 198, 204, 205, 219, 195, 200, 207, 141, 204, 206
                , 193, 200, 138, 213, 212, 220, 215, 220, 211, 145, 221, 205, 194, 157, 217, 210
                , 217, 216, 209, 216, 164, 251, 250, 230, 254, 252, 233, 255, 244, 230, 242, 245
                , 229, 247, 219, 245, 245, 233, 236, 236, 250, 239, 195, 237, 253, 225, 228, 242
                , 247, 227, 241, 242, 133, 153, 145, 136, 158, 159, 193, 131, 131, 142, 133, 160
                , 150, 151, 170, 132, 151, 158, 185, 137, 142, 169, 153, 143, 129, 154, 159, 159
                , 165, 178, 166, 188, 139, 135, 242, 233, 141, 155, 159, 237, 134, 170, 179, 160
                , 164, 171, 161, 161, 159, 181, 185, 187, 178, 186, 184, 253, 255, 237, 240, 131
                , 130, 132, 222, 223, 110, 120, 122, 9, 14, 2, 18, 13, 102, 119, 114, 43
                , 98, 116, 103, 5, 89, 87, 81, 92, 80, 75, 28, 77, 64, 92, 87, 67
                , 87, 90, 20, 81, 111, 127, 109, 106, 122, 106, 104, 44, 8, 75, 72, 59
                , 107, 106, 62, 118, 105, 53, 126, 127, 120, 37, 60, 84, 92, 90, 68, 49
                , 64, 71, 46, 53, 47, 91, 81, 93, 89, 42, 91, 88, 79, 32, 36, 32
                , 85, 74, 80, 81, 79, 61, 85, 56, 75, 72, 75, 80, 67, 71, 49, 66
                , 50, 67, 68, 48, 12, 8, 9, 11, 1, 33, 30, 53, 1, 43, 33, 51
                , 9, 41, 0, 17, 8, 20, 54, 11, 10, 12, 31, 18, 31, 40, 96, 44
                , 16, 22, 29, 25, 239, 239, 162, 250, 251, 236, 239, 232, 241, 240, 170, 232
                , 232, 238, 240, 133, 233, 254, 234, 240, 255, 243, 134, 157, 247, 192, 196, 208
                , 212, 219, 221, 198, 226, 226, 230, 238, 174, 223, 190, 221, 172, 173, 174, 194
                , 201, 202, 201, 208, 212, 210, 219, 216, 202, 214, 211, 211, 168, 179, 223, 255
                , 250, 238, 180, 225, 130, 142, 200, 160, 190, 185, 216, 205, 140, 134, 148, 150
                , 137, 149, 143, 197, 137, 142, 136, 137, 145, 141, 136, 152, 150, 211, 153, 159
                , 214, 167, 198, 165, 234, 166, 167, 173, 171, 227, 236, 190, 181, 170, 180, 162
                , 174, 231, 176, 170, 250, 188, 185, 173, 187, 168, 189, 164, 242, 190, 191, 181
                , 179, 249, 222, 134, 126, 106, 122, 125, 107, 107, 38, 125, 107, 109, 103, 117
                , 78, 66, 4, 83, 83, 73, 76, 76, 95, 83, 28, 78, 87, 65, 89, 80
                , 90, 23, 68, 90, 120, 127, 40, 96, 125, 47, 101, 99, 34, 118, 115, 100
                , 42, 39, 103, 105, 117, 104, 125, 57, 119, 107, 60, 127, 119, 117, 127, 99
                , 115, 55, 112, 124, 25, 8, 7, 7, 0, 10, 15, 25, 67, 91, 78, 89
                , 72, 95, 74, 93, 42, 73, 40, 67, 94, 59, 25, 9, 23, 16, 4, 81
                , 38, 69, 36, 85, 41, 42, 56, 40, 44, 38, 32, 36, 54, 58, 74, 110
                , 52, 34, 55, 32, 46, 11, 106, 9, 54, 43, 40, 45, 104, 124, 127, 24
                , 56, 62, 32, 60, 203, 199, 193, 211, 207, 219, 197, 194, 204, 169, 201, 207
                , 207, 211, 199, 200, 222, 148, 200, 204, 220, 144, 219, 216, 198, 227, 130, 225
                , 255, 217, 210, 218, 222, 249, 241, 169, 250, 224, 172, 234, 231, 247, 160, 209
                , 180, 215, 164, 236, 244, 253, 247, 183, 176, 177, 150, 161, 191, 190, 176, 194
                , 226, 246, 230, 225, 202, 187, 218, 185, 206, 140, 131, 128, 143, 150, 142, 136
                , 133, 134, 144, 140, 149, 149, 242, 137, 139, 145, 159, 149, 223, 146, 221, 153
                , 153, 155, 145, 134, 190, 170, 186, 189, 245, 180, 252, 176, 249, 184, 241, 188
                , 189, 247, 185, 255, 161, 234, 165, 137, 236, 143, 252, 174, 166, 178, 162, 165
                , 236, 247, 244, 142, 120, 78, 69, 70, 90, 74, 12, 76, 70, 71, 82, 68
                , 85, 84, 30, 5, 103, 49, 91, 81, 91, 92, 87, 109, 0, 99, 16, 82
                , 94, 82, 87, 94, 0, 91, 58, 89, 46, 108, 100, 104, 97, 104, 32, 115
                , 99, 116, 116, 106, 116, 104, 125, 35, 62, 124, 113, 121, 96, 96, 100, 112
                , 100, 99, 71, 80, 56, 61, 33, 42, 43, 85, 76, 22, 82, 30, 91, 26
                , 87, 26, 95, 1, 9, 24, 74, 42, 59, 45, 53, 60, 62, 83, 34, 41
                , 86, 50, 58, 52, 8, 7, 13, 105, 21, 59, 37, 32, 39, 44, 53, 53
                , 124, 103, 63, 117, 39, 6, 11, 28, 12, 9, 21, 30, 23, 115, 120, 1
                , 100, 7, 125, 111, 138, 144, 204, 218, 205, 255, 249, 239, 238, 234, 243, 233
                , 156, 135, 132, 133, 132, 133, 134, 153, 220, 200, 236, 200, 208, 223, 217, 194
                , 222, 232, 240, 218, 221, 228, 250, 226, 166, 166, 134, 160, 175, 174, 173, 172
                , 171, 170, 169, 168, 183, 182, 181, 180, 179, 178, 177, 176, 191, 179, 194, 212
                , 198, 210, 213, 193, 202, 198, 197, 196, 195, 194, 193, 192, 207, 206, 205, 204
                , 203, 202, 201, 200, 215, 214, 213, 243, 141, 154, 142, 148, 147, 159, 145, 202
                , 200, 201, 202, 213, 142, 138, 156, 136, 244, 239, 238, 239, 200, 161, 251, 225
                , 248, 249, 250, 229, 158, 154, 140, 152, 228, 255, 254, 185, 240, 233, 242, 176
                , 237, 245, 255, 177, 8, 17, 10, 72, 21, 13, 72, 15, 24, 1, 66, 26
                , 4, 12, 64, 7, 0, 25, 90, 2, 0, 1, 2, 29, 31, 30, 14, 17
                , 10, 11, 8, 21, 54, 55, 52, 41, 75, 93, 94, 66, 80, 9, 80, 84
                , 68, 75, 77, 86, 82, 59, 48, 73, 44, 79, 53, 39, 50, 51, 48, 66
                , 67, 85, 71, 86, 56, 34, 42, 44, 84, 79, 82, 83, 92, 67, 2, 22
                , 53, 18, 6, 22, 25, 9, 17, 27, 27, 32, 56, 18, 37, 28, 2, 26
                , 94, 94, 126, 84, 57, 46, 58, 32, 47, 35, 97, 124, 125, 108, 51, 52
                , 36, 103, 100, 101, 122, 123, 120, 121, 126, 127, 124, 125, 114, 115, 112, 113
                , 98, 102, 100, 28, 196, 221, 201, 197, 199, 203, 140, 201, 199, 213, 201, 194
                , 195, 135, 237, 225, 155, 135, 132, 133, 158, 251, 253, 233, 243, 147, 203, 129
                , 203, 141, 148, 137, 182, 183, 168, 205, 207, 219, 205, 173, 249, 179, 253, 187
                , 166, 165, 184, 185, 166, 187, 221, 203, 204, 208, 206, 167, 178, 253, 255, 177
                , 228, 242, 231, 229, 133, 133, 155, 140, 228, 211, 208, 209, 194, 166, 178, 179
                , 169, 181, 222, 197, 138, 154, 138, 138, 155, 223, 153, 143, 128, 156, 130, 209
                , 219, 218, 202, 213, 246, 247, 244, 233, 139, 151, 143, 136, 146, 151, 137, 142
                , 136, 253, 228, 150, 143, 153, 139, 154, 140, 150, 158, 152, 242, 251, 128, 227
                , 134, 254, 238, 245, 98, 78, 68, 69, 65, 109, 73, 65, 78, 76, 115, 110
                , 96, 115, 115, 100, 104, 126, 100, 106, 123, 124, 105, 111, 119, 112, 127, 124
                , 106, 101, 81, 88, 101, 127, 109, 90, 107, 125, 101, 108, 110, 83, 117, 109
                , 105, 112, 101, 119, 127, 71, 74, 124, 115, 112, 104, 120, 65, 118, 98, 120
                , 119, 123, 87, 90, 39, 40, 39, 36, 95, 45, 13, 24, 6, 49, 1, 21
                , 3, 86, 85, 80, 72, 75, 72, 61, 27, 9, 21, 30, 23, 58, 52, 53
                , 37, 52, 57, 26, 46, 46, 31, 8, 28, 1, 5, 3, 5, 98, 96, 19
                , 35, 42, 43, 49, 63, 123, 40, 43, 49, 56, 46, 60, 63, 62, 57, 63
                , 49, 119, 59, 51, 138, 223, 192, 204, 142, 220, 201, 206, 215, 209, 201, 213
                , 223, 135, 215, 220, 201, 207, 221, 212, 158, 219, 201, 207, 219, 221, 215, 145
                , 227, 228, 246, 149, 233, 228, 230, 231, 235, 236, 248, 228, 237, 237, 160, 232
                , 245, 167, 234, 234, 238, 187, 249, 245, 242, 240, 235, 248, 246, 178, 191, 195
                , 243, 250, 251, 225, 143, 184, 141, 155, 135, 142, 128, 214, 129, 140, 141, 145
                , 137, 137, 129, 139, 142, 212, 149, 152, 151, 145, 139, 148, 156, 151, 159, 134
                , 216, 143, 149, 152, 166, 158, 166, 162, 160, 160, 187, 163, 185, 243, 189, 225
                , 134, 231, 236, 169, 179, 181, 189, 249, 227, 255, 167, 236, 175, 255, 240, 178
                , 185, 187, 244, 232, 10, 80, 26, 84, 7, 87, 12, 66, 87, 87, 0, 78
                , 64, 7, 86, 68, 84, 92, 93, 119, 81, 31, 85, 83, 68, 86, 66, 66
                , 83, 22, 122, 80, 125, 43, 123, 102, 104, 123, 123, 108, 112, 102, 32, 96
                , 112, 102, 109, 105, 123, 121, 116, 124, 36, 63, 103, 45, 111, 30, 26, 70
                , 121, 98, 120, 113, 74, 18, 7, 28, 78, 3, 5, 6, 7, 67, 20, 14
                , 70, 3, 11, 18, 20, 23, 23, 24, 26, 95, 8, 21, 27, 0, 80, 7
                , 19, 5, 7, 28, 37, 37, 119, 28, 62, 43, 45, 57, 39, 99, 33, 55
                , 39, 46, 40, 36, 56, 55, 61, 118, 63, 60, 63, 50, 39, 61, 36, 126
                , 49, 50, 32, 28, 196, 205, 199, 157, 158, 158, 252, 159, 242, 131, 205, 206
                , 194, 194, 227, 196, 206, 222, 207, 216, 199, 159, 209, 210, 214, 214, 243, 222
                , 216, 195, 209, 205, 254 };
            // The loop has to cover the whole array, because the accessor slices together reach up
            // to the byte ending at offset 2849. The key depends on position, so a byte cannot be
            // unscrambled without knowing its absolute index in Data.
            for (int i = 0; i < Data.Length; i++)
            {
                // Data[i] widens to int, is XORed with the index and with 170, and is cast back to
                // byte, so only the low eight bits of i take part. Example: at i = 5 the mask is 5
                // ^ 170 = 175; at i = 300 the low byte is 44, giving 44 ^ 170 = 134. XOR undoes
                // itself, so running this loop a second time would restore the scrambled form. A
                // slice moved to a new offset would need its bytes re-scrambled for that position.
                Data[i] = (byte)(Data[i] ^ i ^ 170);
            }
        }

        /// <summary>
        /// Shared by every accessor. Offset and length are byte positions in Data, not character
        /// counts, and index is the Cache slot to fill. It reads whatever Data holds at call time
        /// and does no range check of its own, so a span running past the array end surfaces as the
        /// ArgumentOutOfRangeException thrown by GetString.
        /// </summary>
        private static string Decode(int index, int offset, int length)
        {
            // A slice that ends in the middle of a multi-byte UTF-8 sequence decodes with
            // replacement characters, so slice boundaries must line up with character boundaries.
            // The resulting string can be shorter than length whenever the slice contains
            // multi-byte characters.
            string s = Encoding.UTF8.GetString(Data, offset, length);
            // The store takes no lock. Two threads that miss the same slot at the same moment each
            // decode and write; both strings have equal content, and later calls see whichever
            // write landed last.
            Cache[index] = s;
            // Returns s directly instead of re-reading Cache[index]. The caller therefore gets the
            // string just built even if another thread overwrote the slot in between.
            return s;
        }

        
        public static string A()
        {
            // Slot 0 covers bytes 0 through 5. The ?? short-circuits, so Decode runs only while
            // the slot is null, and each later call costs one array read.
            return Cache[0] ?? Decode(0, 0, 6);
        }

        
        public static string a()
        {
            // Covers bytes 6 through 19. Offset 6 is where A's six bytes end, and 6 + 14 = 20 is
            // exactly where B's slice starts, so the slices tile Data with no gaps or overlap.
            return Cache[1] ?? Decode(1, 6, 14);
        }

        
        public static string B()
        {
            // Slot 2 starts at byte 20 and runs 15 bytes. Changing this length without shifting
            // every later offset by the same amount would make all following slices start in the
            // wrong place.
            return Cache[2] ?? Decode(2, 20, 15);
        }

        
        public static string b()
        {
            return Cache[3] ?? Decode(3, 35, 21);
        }

        
        public static string C()
        {
            // Covers bytes 56 through 74 and ends exactly where c's 38-byte slice begins, at 75.
            return Cache[4] ?? Decode(4, 56, 19);
        }

        
        public static string c()
        {
            // Covers 38 bytes, 75 through 112 inclusive; 75 + 38 = 113 is D's offset.
            return Cache[5] ?? Decode(5, 75, 38);
        }

        
        public static string D()
        {
            return Cache[6] ?? Decode(6, 113, 15);
        }

        
        public static string d()
        {
            // A 6-byte slice at 128. It and slot 6 before it are consecutive in both cache order
            // and byte order, a pairing that holds for every accessor in the class.
            return Cache[7] ?? Decode(7, 128, 6);
        }

        
        public static string E()
        {
            return Cache[8] ?? Decode(8, 134, 15);
        }

        
        public static string e()
        {
            return Cache[9] ?? Decode(9, 149, 9);
        }

        
        public static string F()
        {
            return Cache[10] ?? Decode(10, 158, 6);
        }

        
        public static string f()
        {
            return Cache[11] ?? Decode(11, 164, 12);
        }

        
        public static string G()
        {
            return Cache[12] ?? Decode(12, 176, 10);
        }

        
        public static string g()
        {
            return Cache[13] ?? Decode(13, 186, 5);
        }

        
        public static string H()
        {
            // Runs 30 bytes from 191 and ends at byte 220, so h picks up at 221.
            return Cache[14] ?? Decode(14, 191, 30);
        }

        
        public static string h()
        {
            // Three bytes at 221. They decode to between one and three characters, depending on
            // how many multi-byte UTF-8 sequences they hold.
            return Cache[15] ?? Decode(15, 221, 3);
        }

        
        public static string I()
        {
            return Cache[16] ?? Decode(16, 224, 4);
        }

        
        public static string i()
        {
            return Cache[17] ?? Decode(17, 228, 4);
        }

        
        public static string J()
        {
            // A two-byte slice at 232. J and j (at 234) sit back to back with equal lengths but
            // use separate cache slots, 18 and 19, so each is decoded and cached independently.
            return Cache[18] ?? Decode(18, 232, 2);
        }

        
        public static string j()
        {
            return Cache[19] ?? Decode(19, 234, 2);
        }

        
        public static string K()
        {
            // Runs 29 bytes from 236; 236 + 29 = 265 is k's offset.
            return Cache[20] ?? Decode(20, 236, 29);
        }

        
        public static string k()
        {
            return Cache[21] ?? Decode(21, 265, 16);
        }

        
        public static string L()
        {
            // Runs 24 bytes at 281 and ends at 304. l's 6-byte slice then fills 305 through 310,
            // and M starts at 311.
            return Cache[22] ?? Decode(22, 281, 24);
        }

        
        public static string l()
        {
            return Cache[23] ?? Decode(23, 305, 6);
        }

        
        public static string M()
        {
            return Cache[24] ?? Decode(24, 311, 24);
        }

        
        public static string m()
        {
            return Cache[25] ?? Decode(25, 335, 18);
        }

        
        public static string N()
        {
            return Cache[26] ?? Decode(26, 353, 9);
        }

        
        public static string n()
        {
            return Cache[27] ?? Decode(27, 362, 10);
        }

        
        public static string O()
        {
            return Cache[28] ?? Decode(28, 372, 14);
        }

        
        public static string o()
        {
            return Cache[29] ?? Decode(29, 386, 30);
        }

        
        public static string P()
        {
            // Runs 35 bytes from 416 through 450; p's five bytes follow at 451.
            return Cache[30] ?? Decode(30, 416, 35);
        }

        
        public static string p()
        {
            return Cache[31] ?? Decode(31, 451, 5);
        }

        
        public static string Q()
        {
            // Runs 39 bytes at 456; 456 + 39 = 495 becomes q's offset.
            return Cache[32] ?? Decode(32, 456, 39);
        }

        
        public static string q()
        {
            return Cache[33] ?? Decode(33, 495, 16);
        }

        
        public static string R()
        {
            return Cache[34] ?? Decode(34, 511, 16);
        }

        
        public static string r()
        {
            return Cache[35] ?? Decode(35, 527, 19);
        }

        
        public static string S()
        {
            // Runs 36 bytes at 546. Adding s's 30 bytes after it brings the running offset to 612,
            // where T begins.
            return Cache[36] ?? Decode(36, 546, 36);
        }

        
        public static string s()
        {
            return Cache[37] ?? Decode(37, 582, 30);
        }

        
        public static string T()
        {
            return Cache[38] ?? Decode(38, 612, 7);
        }

        
        public static string t()
        {
            // Runs 44 bytes from 619 through 662; U starts at 663.
            return Cache[39] ?? Decode(39, 619, 44);
        }

        
        public static string U()
        {
            return Cache[40] ?? Decode(40, 663, 5);
        }

        
        public static string u()
        {
            // A single-byte slice at 668. GetString yields exactly one character, which is a
            // replacement character if that byte is not valid UTF-8 on its own.
            return Cache[41] ?? Decode(41, 668, 1);
        }

        
        public static string V()
        {
            // Also one byte, at 669. This slice ends at 670, the offset shared by v and W.
            return Cache[42] ?? Decode(42, 669, 1);
        }

        
        public static string v()
        {
            // Length 0 at offset 670. GetString accepts a zero count at any offset inside the
            // array and returns a non-null string, so the result is cached like any other and the
            // next call skips Decode. This slice consumes no bytes, so W begins at the same
            // offset.
            return Cache[43] ?? Decode(43, 670, 0);
        }

        
        public static string W()
        {
            // Runs 85 bytes from 670 through 754, sharing its start with slot 43; 670 + 85 = 755
            // is w's offset.
            return Cache[44] ?? Decode(44, 670, 85);
        }

        
        public static string w()
        {
            return Cache[45] ?? Decode(45, 755, 10);
        }

        
        public static string X()
        {
            return Cache[46] ?? Decode(46, 765, 4);
        }

        
        public static string x()
        {
            return Cache[47] ?? Decode(47, 769, 16);
        }

        
        public static string Y()
        {
            return Cache[48] ?? Decode(48, 785, 8);
        }

        
        public static string y()
        {
            // Runs 20 bytes from 793; 793 + 20 = 813, where Z's 10 bytes begin.
            return Cache[49] ?? Decode(49, 793, 20);
        }

        
        public static string Z()
        {
            return Cache[50] ?? Decode(50, 813, 10);
        }

        
        public static string z()
        {
            return Cache[51] ?? Decode(51, 823, 12);
        }

        
        public static string aA()
        {
            // Two-letter names continue the same numbering: aA is slot 52, directly after z's slot
            // 51, and its 12 bytes start at 835, where z's slice ends.
            return Cache[52] ?? Decode(52, 835, 12);
        }

        
        public static string aa()
        {
            return Cache[53] ?? Decode(53, 847, 14);
        }

        
        public static string aB()
        {
            return Cache[54] ?? Decode(54, 861, 17);
        }

        
        public static string ab()
        {
            // One byte at 878; aC's single byte at 879 follows immediately.
            return Cache[55] ?? Decode(55, 878, 1);
        }

        
        public static string aC()
        {
            return Cache[56] ?? Decode(56, 879, 1);
        }

        
        public static string ac()
        {
            // Runs 47 bytes at 880, right after the two one-byte slices at 878 and 879.
            return Cache[57] ?? Decode(57, 880, 47);
        }

        
        public static string aD()
        {
            return Cache[58] ?? Decode(58, 927, 11);
        }

        
        public static string ad()
        {
            return Cache[59] ?? Decode(59, 938, 15);
        }

        
        public static string aE()
        {
            return Cache[60] ?? Decode(60, 953, 13);
        }

        
        public static string ae()
        {
            return Cache[61] ?? Decode(61, 966, 5);
        }

        
        public static string aF()
        {
            return Cache[62] ?? Decode(62, 971, 3);
        }

        
        public static string af()
        {
            // Runs 21 bytes from 974 and ends at 994, just before the longest slice in the table.
            return Cache[63] ?? Decode(63, 974, 21);
        }

        
        public static string aG()
        {
            // Runs 152 bytes from 995 through 1146, the longest slice here; 995 + 152 = 1147 is
            // ag's offset. Multi-byte characters in it would make the decoded string shorter than
            // 152 characters.
            return Cache[64] ?? Decode(64, 995, 152);
        }

        
        public static string ag()
        {
            return Cache[65] ?? Decode(65, 1147, 12);
        }

        
        public static string aH()
        {
            return Cache[66] ?? Decode(66, 1159, 9);
        }

        
        public static string ah()
        {
            return Cache[67] ?? Decode(67, 1168, 6);
        }

        
        public static string aI()
        {
            return Cache[68] ?? Decode(68, 1174, 3);
        }

        
        public static string ai()
        {
            return Cache[69] ?? Decode(69, 1177, 4);
        }

        
        public static string aJ()
        {
            return Cache[70] ?? Decode(70, 1181, 4);
        }

        
        public static string aj()
        {
            return Cache[71] ?? Decode(71, 1185, 11);
        }

        
        public static string aK()
        {
            return Cache[72] ?? Decode(72, 1196, 11);
        }

        
        public static string ak()
        {
            // One byte at 1207, between aK's 11-byte slice and aL's 2-byte slice.
            return Cache[73] ?? Decode(73, 1207, 1);
        }

        
        public static string aL()
        {
            return Cache[74] ?? Decode(74, 1208, 2);
        }

        
        public static string al()
        {
            // Runs 13 bytes at 1210; 1210 + 13 = 1223, where aM's two bytes start.
            return Cache[75] ?? Decode(75, 1210, 13);
        }

        
        public static string aM()
        {
            return Cache[76] ?? Decode(76, 1223, 2);
        }

        
        public static string am()
        {
            return Cache[77] ?? Decode(77, 1225, 12);
        }

        
        public static string aN()
        {
            return Cache[78] ?? Decode(78, 1237, 6);
        }

        
        public static string an()
        {
            return Cache[79] ?? Decode(79, 1243, 8);
        }

        
        public static string aO()
        {
            // A one-byte slice at 1251, followed by ao's 12 bytes at 1252.
            return Cache[80] ?? Decode(80, 1251, 1);
        }

        
        public static string ao()
        {
            return Cache[81] ?? Decode(81, 1252, 12);
        }

        
        public static string aP()
        {
            return Cache[82] ?? Decode(82, 1264, 2);
        }

        
        public static string ap()
        {
            return Cache[83] ?? Decode(83, 1266, 3);
        }

        
        public static string aQ()
        {
            return Cache[84] ?? Decode(84, 1269, 7);
        }

        
        public static string aq()
        {
            return Cache[85] ?? Decode(85, 1276, 10);
        }

        
        public static string aR()
        {
            return Cache[86] ?? Decode(86, 1286, 12);
        }

        
        public static string ar()
        {
            return Cache[87] ?? Decode(87, 1298, 11);
        }

        
        public static string aS()
        {
            return Cache[88] ?? Decode(88, 1309, 8);
        }

        
        public static string @as()
        {
            // The @ prefix lets the C# keyword as serve as a method name. The slice is 6 bytes at
            // 1317 in slot 89.
            return Cache[89] ?? Decode(89, 1317, 6);
        }

        
        public static string aT()
        {
            return Cache[90] ?? Decode(90, 1323, 8);
        }

        
        public static string at()
        {
            // aT, at, aU and au all have length 8, so their offsets step by 8: 1323, 1331, 1339
            // and 1347.
            return Cache[91] ?? Decode(91, 1331, 8);
        }

        
        public static string aU()
        {
            return Cache[92] ?? Decode(92, 1339, 8);
        }

        
        public static string au()
        {
            return Cache[93] ?? Decode(93, 1347, 8);
        }

        
        public static string aV()
        {
            return Cache[94] ?? Decode(94, 1355, 7);
        }

        
        public static string av()
        {
            return Cache[95] ?? Decode(95, 1362, 10);
        }

        
        public static string aW()
        {
            return Cache[96] ?? Decode(96, 1372, 8);
        }

        
        public static string aw()
        {
            return Cache[97] ?? Decode(97, 1380, 4);
        }

        
        public static string aX()
        {
            return Cache[98] ?? Decode(98, 1384, 8);
        }

        
        public static string ax()
        {
            return Cache[99] ?? Decode(99, 1392, 7);
        }

        
        public static string aY()
        {
            return Cache[100] ?? Decode(100, 1399, 8);
        }

        
        public static string ay()
        {
            // One byte at 1407, between aY's eight bytes and aZ's four.
            return Cache[101] ?? Decode(101, 1407, 1);
        }

        
        public static string aZ()
        {
            return Cache[102] ?? Decode(102, 1408, 4);
        }

        
        public static string az()
        {
            return Cache[103] ?? Decode(103, 1412, 8);
        }

        
        public static string BA()
        {
            // Runs 29 bytes at 1420 in slot 104. The capitalised-pair names keep the same slot
            // order, so slot numbers still rise by one per accessor.
            return Cache[104] ?? Decode(104, 1420, 29);
        }

        
        public static string Ba()
        {
            return Cache[105] ?? Decode(105, 1449, 12);
        }

        
        public static string BB()
        {
            return Cache[106] ?? Decode(106, 1461, 2);
        }

        
        public static string Bb()
        {
            return Cache[107] ?? Decode(107, 1463, 9);
        }

        
        public static string BC()
        {
            // Runs 36 bytes from 1472 through 1507; Bc's 8 bytes begin at 1508.
            return Cache[108] ?? Decode(108, 1472, 36);
        }

        
        public static string Bc()
        {
            return Cache[109] ?? Decode(109, 1508, 8);
        }

        
        public static string BD()
        {
            return Cache[110] ?? Decode(110, 1516, 5);
        }

        
        public static string Bd()
        {
            return Cache[111] ?? Decode(111, 1521, 5);
        }

        
        public static string BE()
        {
            return Cache[112] ?? Decode(112, 1526, 6);
        }

        
        public static string Be()
        {
            return Cache[113] ?? Decode(113, 1532, 7);
        }

        
        public static string BF()
        {
            return Cache[114] ?? Decode(114, 1539, 8);
        }

        
        public static string Bf()
        {
            return Cache[115] ?? Decode(115, 1547, 13);
        }

        
        public static string BG()
        {
            return Cache[116] ?? Decode(116, 1560, 19);
        }

        
        public static string Bg()
        {
            return Cache[117] ?? Decode(117, 1579, 15);
        }

        
        public static string BH()
        {
            // Runs 69 bytes from 1594 to 1662; 1594 + 69 = 1663 is Bh's offset.
            return Cache[118] ?? Decode(118, 1594, 69);
        }

        
        public static string Bh()
        {
            return Cache[119] ?? Decode(119, 1663, 8);
        }

        
        public static string BI()
        {
            return Cache[120] ?? Decode(120, 1671, 4);
        }

        
        public static string Bi()
        {
            // Runs 62 bytes at 1675 and ends at 1736, so BJ starts at 1737.
            return Cache[121] ?? Decode(121, 1675, 62);
        }

        
        public static string BJ()
        {
            return Cache[122] ?? Decode(122, 1737, 7);
        }

        
        public static string Bj()
        {
            return Cache[123] ?? Decode(123, 1744, 5);
        }

        
        public static string BK()
        {
            // Runs 22 bytes at 1749; 1749 + 22 = 1771, Bk's offset.
            return Cache[124] ?? Decode(124, 1749, 22);
        }

        
        public static string Bk()
        {
            return Cache[125] ?? Decode(125, 1771, 9);
        }

        
        public static string BL()
        {
            return Cache[126] ?? Decode(126, 1780, 7);
        }

        
        public static string Bl()
        {
            return Cache[127] ?? Decode(127, 1787, 15);
        }

        
        public static string BM()
        {
            return Cache[128] ?? Decode(128, 1802, 4);
        }

        
        public static string Bm()
        {
            return Cache[129] ?? Decode(129, 1806, 3);
        }

        
        public static string BN()
        {
            return Cache[130] ?? Decode(130, 1809, 4);
        }

        
        public static string Bn()
        {
            return Cache[131] ?? Decode(131, 1813, 11);
        }

        
        public static string BO()
        {
            // Runs 23 bytes from 1824, ending at 1846 just before Bo's four bytes.
            return Cache[132] ?? Decode(132, 1824, 23);
        }

        
        public static string Bo()
        {
            return Cache[133] ?? Decode(133, 1847, 4);
        }

        
        public static string BP()
        {
            // Runs 24 bytes at 1851; 1851 + 24 = 1875 is Bp's offset.
            return Cache[134] ?? Decode(134, 1851, 24);
        }

        
        public static string Bp()
        {
            return Cache[135] ?? Decode(135, 1875, 12);
        }

        
        public static string BQ()
        {
            return Cache[136] ?? Decode(136, 1887, 13);
        }

        
        public static string Bq()
        {
            return Cache[137] ?? Decode(137, 1900, 7);
        }

        
        public static string BR()
        {
            return Cache[138] ?? Decode(138, 1907, 11);
        }

        
        public static string Br()
        {
            // Runs 18 bytes from 1918 through 1935; BS's two bytes follow at 1936.
            return Cache[139] ?? Decode(139, 1918, 18);
        }

        
        public static string BS()
        {
            return Cache[140] ?? Decode(140, 1936, 2);
        }

        
        public static string Bs()
        {
            return Cache[141] ?? Decode(141, 1938, 5);
        }

        
        public static string BT()
        {
            return Cache[142] ?? Decode(142, 1943, 10);
        }

        
        public static string Bt()
        {
            // Runs 20 bytes at 1953 and ends at 1972, so BU starts at 1973.
            return Cache[143] ?? Decode(143, 1953, 20);
        }

        
        public static string BU()
        {
            return Cache[144] ?? Decode(144, 1973, 4);
        }

        
        public static string Bu()
        {
            return Cache[145] ?? Decode(145, 1977, 5);
        }

        
        public static string BV()
        {
            return Cache[146] ?? Decode(146, 1982, 9);
        }

        
        public static string Bv()
        {
            return Cache[147] ?? Decode(147, 1991, 7);
        }

        
        public static string BW()
        {
            return Cache[148] ?? Decode(148, 1998, 5);
        }

        
        public static string Bw()
        {
            // Runs 31 bytes from 2003 through 2033; BX begins at 2034.
            return Cache[149] ?? Decode(149, 2003, 31);
        }

        
        public static string BX()
        {
            return Cache[150] ?? Decode(150, 2034, 15);
        }

        
        public static string Bx()
        {
            return Cache[151] ?? Decode(151, 2049, 4);
        }

        
        public static string BY()
        {
            return Cache[152] ?? Decode(152, 2053, 11);
        }

        
        public static string By()
        {
            // Runs 23 bytes at 2064; 2064 + 23 = 2087, the start of BZ.
            return Cache[153] ?? Decode(153, 2064, 23);
        }

        
        public static string BZ()
        {
            // Runs 45 bytes at 2087; 2087 + 45 = 2132 is Bz's offset.
            return Cache[154] ?? Decode(154, 2087, 45);
        }

        
        public static string Bz()
        {
            return Cache[155] ?? Decode(155, 2132, 6);
        }

        
        public static string bA()
        {
            return Cache[156] ?? Decode(156, 2138, 2);
        }

        
        public static string ba()
        {
            return Cache[157] ?? Decode(157, 2140, 11);
        }

        
        public static string bB()
        {
            return Cache[158] ?? Decode(158, 2151, 2);
        }

        
        public static string bb()
        {
            return Cache[159] ?? Decode(159, 2153, 2);
        }

        
        public static string bC()
        {
            // One byte at 2155, between bb's two-byte slice and bc's ten bytes.
            return Cache[160] ?? Decode(160, 2155, 1);
        }

        
        public static string bc()
        {
            return Cache[161] ?? Decode(161, 2156, 10);
        }

        
        public static string bD()
        {
            return Cache[162] ?? Decode(162, 2166, 7);
        }

        
        public static string bd()
        {
            return Cache[163] ?? Decode(163, 2173, 8);
        }

        
        public static string bE()
        {
            return Cache[164] ?? Decode(164, 2181, 7);
        }

        
        public static string be()
        {
            return Cache[165] ?? Decode(165, 2188, 8);
        }

        
        public static string bF()
        {
            // bF, bf and bG are three 4-byte slices laid back to back at 2196, 2200 and 2204; bg
            // then starts at 2208.
            return Cache[166] ?? Decode(166, 2196, 4);
        }

        
        public static string bf()
        {
            return Cache[167] ?? Decode(167, 2200, 4);
        }

        
        public static string bG()
        {
            return Cache[168] ?? Decode(168, 2204, 4);
        }

        
        public static string bg()
        {
            return Cache[169] ?? Decode(169, 2208, 10);
        }

        
        public static string bH()
        {
            return Cache[170] ?? Decode(170, 2218, 17);
        }

        
        public static string bh()
        {
            return Cache[171] ?? Decode(171, 2235, 11);
        }

        
        public static string bI()
        {
            // Runs 25 bytes from 2246 through 2270; bi starts at 2271.
            return Cache[172] ?? Decode(172, 2246, 25);
        }

        
        public static string bi()
        {
            return Cache[173] ?? Decode(173, 2271, 7);
        }

        
        public static string bJ()
        {
            return Cache[174] ?? Decode(174, 2278, 2);
        }

        
        public static string bj()
        {
            // One byte at 2280, directly after bJ's two bytes at 2278 and 2279.
            return Cache[175] ?? Decode(175, 2280, 1);
        }

        
        public static string bK()
        {
            return Cache[176] ?? Decode(176, 2281, 4);
        }

        
        public static string bk()
        {
            return Cache[177] ?? Decode(177, 2285, 15);
        }

        
        public static string bL()
        {
            return Cache[178] ?? Decode(178, 2300, 3);
        }

        
        public static string bl()
        {
            return Cache[179] ?? Decode(179, 2303, 18);
        }

        
        public static string bM()
        {
            return Cache[180] ?? Decode(180, 2321, 14);
        }

        
        public static string bm()
        {
            return Cache[181] ?? Decode(181, 2335, 15);
        }

        
        public static string bN()
        {
            // Runs 23 bytes at 2350 and ends at 2372, so bn starts at 2373.
            return Cache[182] ?? Decode(182, 2350, 23);
        }

        
        public static string bn()
        {
            // Runs 27 bytes from 2373; 2373 + 27 = 2400, where bO begins.
            return Cache[183] ?? Decode(183, 2373, 27);
        }

        
        public static string bO()
        {
            return Cache[184] ?? Decode(184, 2400, 15);
        }

        
        public static string bo()
        {
            return Cache[185] ?? Decode(185, 2415, 17);
        }

        
        public static string bP()
        {
            return Cache[186] ?? Decode(186, 2432, 5);
        }

        
        public static string bp()
        {
            return Cache[187] ?? Decode(187, 2437, 5);
        }

        
        public static string bQ()
        {
            // Runs 31 bytes at 2442; 2442 + 31 = 2473 is bq's offset.
            return Cache[188] ?? Decode(188, 2442, 31);
        }

        
        public static string bq()
        {
            return Cache[189] ?? Decode(189, 2473, 21);
        }

        
        public static string bR()
        {
            return Cache[190] ?? Decode(190, 2494, 3);
        }

        
        public static string br()
        {
            return Cache[191] ?? Decode(191, 2497, 4);
        }

        
        public static string bS()
        {
            return Cache[192] ?? Decode(192, 2501, 8);
        }

        
        public static string bs()
        {
            return Cache[193] ?? Decode(193, 2509, 6);
        }

        
        public static string bT()
        {
            return Cache[194] ?? Decode(194, 2515, 8);
        }

        
        public static string bt()
        {
            return Cache[195] ?? Decode(195, 2523, 7);
        }

        
        public static string bU()
        {
            // Runs 88 bytes from 2530 through 2617, the second-longest slice after aG; 2530 + 88 =
            // 2618 is bu's offset.
            return Cache[196] ?? Decode(196, 2530, 88);
        }

        
        public static string bu()
        {
            // Runs 39 bytes at 2618 and ends at 2656; bV's seven bytes follow at 2657.
            return Cache[197] ?? Decode(197, 2618, 39);
        }

        
        public static string bV()
        {
            return Cache[198] ?? Decode(198, 2657, 7);
        }

        
        public static string bv()
        {
            // Runs 29 bytes from 2664; 2664 + 29 = 2693, bW's offset.
            return Cache[199] ?? Decode(199, 2664, 29);
        }

        
        public static string bW()
        {
            return Cache[200] ?? Decode(200, 2693, 14);
        }

        
        public static string bw()
        {
            return Cache[201] ?? Decode(201, 2707, 11);
        }

        
        public static string bX()
        {
            // Runs 69 bytes at 2718, the same length as BH's slice but over a different span and
            // cache slot; 2718 + 69 = 2787.
            return Cache[202] ?? Decode(202, 2718, 69);
        }

        
        public static string bx()
        {
            return Cache[203] ?? Decode(203, 2787, 16);
        }

        
        public static string bY()
        {
            return Cache[204] ?? Decode(204, 2803, 16);
        }

        
        public static string by()
        {
            return Cache[205] ?? Decode(205, 2819, 3);
        }

        
        public static string bZ()
        {
            return Cache[206] ?? Decode(206, 2822, 8);
        }

        
        public static string bz()
        {
            // Runs 12 bytes from 2830 through 2841, ending just before the final slice.
            return Cache[207] ?? Decode(207, 2830, 12);
        }

        
        public static string CA()
        {
            // The last slot, 208, starts at 2842 and runs 7 bytes, so the final byte any accessor
            // reads is Data[2848]. Data must hold at least 2849 bytes, or this call throws the
            // first time it is made.
            return Cache[208] ?? Decode(208, 2842, 7);
        }
    }
}
