/*
 * Holds nine integer weights in a 3×3 grid plus a factor and offset; only the centre weight starts
 * at 1.
 */
namespace CallaVio
{
    class KonvolucionaMatrica
    {

        public int TopL = 0, TopM = 0, TopR = 0, MidL = 0, Pixel = 1, MidR = 0, BottomL = 0, BottomM = 0, BottomR = 0;
        public int Factor = 1;
        public int Offset = 0;
        public void SetAll(int val)
        {
            // The centre weight is overwritten too, so SetAll(0) leaves all nine at zero.
            TopL = TopM = TopR = MidL = Pixel = MidR = BottomL = BottomM = BottomR = val;
        }
    }
}
