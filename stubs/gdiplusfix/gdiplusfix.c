/* Stand-in for the text entry points of libgdiplus (Mono's System.Drawing back end) on a graphics whose page
 * unit is a physical one (millimetre, inch, point, document). libgdiplus 6.1 draws and measures text there as
 * if the page unit were device units: text lands at the millimetre coordinates taken as pixels, at its 96-dpi
 * size, and a layout rectangle in millimetres clips it away; an image drawn at a point takes its pixel count in
 * millimetres. These wrappers draw and measure such text through what libgdiplus does honour, the world
 * transform: page unit Pixel (Point on a printer), the page unit moved into the world transform, the font in World
 * units; results come back in page units. An image drawn at a point is drawn into the rectangle of its
 * physical size. Mono's "gdiplus" DllImport reaches this library through the dllmap in gdiplusfix.config
 * (MONO_CONFIG, written by stubs/build.sh); it links against the real libgdiplus, so every other Gdip* call
 * resolves there. */
#define _GNU_SOURCE
#include <dlfcn.h>

typedef int GpStatus;
typedef struct { float X, Y, Width, Height; } RectF;
enum { UnitWorld, UnitDisplay, UnitPixel, UnitPoint, UnitInch, UnitDocument, UnitMillimeter };
enum { MatrixOrderPrepend, MatrixOrderAppend };

GpStatus GdipGetPageUnit(void *g, int *unit);
GpStatus GdipGetPageScale(void *g, float *scale);
GpStatus GdipSetPageUnit(void *g, int unit);
GpStatus GdipSetPageScale(void *g, float scale);
GpStatus GdipGetDpiX(void *g, float *dpi);
GpStatus GdipGetDpiY(void *g, float *dpi);
GpStatus GdipSaveGraphics(void *g, unsigned int *state);
GpStatus GdipRestoreGraphics(void *g, unsigned int state);
GpStatus GdipScaleWorldTransform(void *g, float sx, float sy, int order);
GpStatus GdipGetFamily(void *font, void **family);
GpStatus GdipDeleteFontFamily(void *family);
GpStatus GdipGetFontStyle(void *font, int *style);
GpStatus GdipGetFontSize(void *font, float *size);
GpStatus GdipGetFontUnit(void *font, int *unit);
GpStatus GdipCreateFont(void *family, float emSize, int style, int unit, void **font);
GpStatus GdipDeleteFont(void *font);
GpStatus GdipGetImageWidth(void *image, unsigned int *width);
GpStatus GdipGetImageHeight(void *image, unsigned int *height);
GpStatus GdipGetImageHorizontalResolution(void *image, float *dpi);
GpStatus GdipGetImageVerticalResolution(void *image, float *dpi);
GpStatus GdipDrawImageRect(void *g, void *image, float x, float y, float width, float height);

/* The real libgdiplus function of the name this library also exports. */
static void *real(const char *name) {
  static void *gdiplus;
  if (!gdiplus) gdiplus = dlopen("libgdiplus.so.0", RTLD_NOW | RTLD_LOCAL);
  return dlsym(gdiplus, name);
}

/* Inches in one page unit; 0 for the units that need no mending. */
static float inches(int unit) {
  switch (unit) {
  case UnitPoint: return 1.0f / 72;
  case UnitInch: return 1.0f;
  case UnitDocument: return 1.0f / 300;
  case UnitMillimeter: return 1.0f / 25.4f;
  default: return 0;
  }
}

/* Printing: Mono draws a page on the PostScript graphics that libgdiplus hands out as the printer's HDC
 * (GdipCreateFromHDC gives back that same graphics). Text there is laid out in the PostScript surface's own
 * unit, the point, whatever resolution the graphics reports, and clipped to the layout rectangle in page unit
 * Point. Those graphics are kept here while they live. */
static void *printers[16];

static int printer(void *g) {
  for (int i = 0; i < 16; i++)
    if (printers[i] == g) return 1;
  return 0;
}

GpStatus GdipCreateFromHDC(void *hdc, void **g) {
  static GpStatus (*create)(void *, void **);
  if (!create) create = (GpStatus (*)(void *, void **))real("GdipCreateFromHDC");
  GpStatus r = create(hdc, g);
  if (r == 0 && *g == hdc && !printer(hdc))
    for (int i = 0; i < 16; i++)
      if (!printers[i]) { printers[i] = hdc; break; }
  return r;
}

GpStatus GdipDeleteGraphics(void *g) {
  static GpStatus (*delete)(void *);
  if (!delete) delete = (GpStatus (*)(void *))real("GdipDeleteGraphics");
  for (int i = 0; i < 16; i++)
    if (printers[i] == g) printers[i] = 0;
  return delete(g);
}

/* Switches g to the unit its text is laid out in (pixels; points on a printer) with the page unit moved into
 * the world transform, so that a world unit of the text call is one such unit (*k of them to a page unit, as
 * libgdiplus lays text out on whole units), and makes *world the font at its size in those units; returns 0
 * (nothing changed) where the page unit is already device or world units. */
static int enter(void *g, void *font, unsigned int *state, void **world, float *k) {
  int pageUnit, fontUnit, style; float pageScale, dpiX = 72, dpiY = 72, size;
  if (GdipGetPageUnit(g, &pageUnit) || inches(pageUnit) == 0) return 0;
  GdipGetPageScale(g, &pageScale);
  if (!printer(g)) { GdipGetDpiX(g, &dpiX); GdipGetDpiY(g, &dpiY); }
  GdipGetFontUnit(font, &fontUnit); GdipGetFontSize(font, &size); GdipGetFontStyle(font, &style);
  float page = inches(pageUnit) * pageScale;
  *k = dpiY * page;
  float em = fontUnit == UnitWorld ? size * *k : fontUnit == UnitPixel ? size : size * inches(fontUnit) * dpiY;
  void *family = 0;
  if (GdipGetFamily(font, &family) || GdipCreateFont(family, em, style, UnitWorld, world)) {
    if (family) GdipDeleteFontFamily(family);
    return 0;
  }
  GdipDeleteFontFamily(family);
  GdipSaveGraphics(g, state);
  GdipSetPageUnit(g, printer(g) ? UnitPoint : UnitPixel);
  GdipSetPageScale(g, 1.0f);
  GdipScaleWorldTransform(g, 1 / *k, 1 / *k, MatrixOrderPrepend);
  GdipScaleWorldTransform(g, dpiX * page, dpiY * page, MatrixOrderAppend);
  return 1;
}

static void leave(void *g, unsigned int state, void *world) {
  GdipRestoreGraphics(g, state);
  GdipDeleteFont(world);
}

static RectF scaled(const RectF *r, float k) {
  RectF s = { r->X * k, r->Y * k, r->Width * k, r->Height * k };
  return s;
}

typedef GpStatus (*DrawString)(void *, const unsigned short *, int, void *, const RectF *, void *, void *);
typedef GpStatus (*MeasureString)(void *, const unsigned short *, int, void *, const RectF *, void *, RectF *, int *,
                                  int *);

GpStatus GdipDrawString(void *g, const unsigned short *s, int len, void *font, const RectF *layout, void *format,
                        void *brush) {
  static DrawString draw;
  if (!draw) draw = (DrawString)real("GdipDrawString");
  unsigned int state; void *world; float k;
  if (!g || !font || !layout || !enter(g, font, &state, &world, &k)) return draw(g, s, len, font, layout, format, brush);
  RectF area = scaled(layout, k);
  GpStatus r = draw(g, s, len, world, &area, format, brush);
  leave(g, state, world);
  return r;
}

GpStatus GdipMeasureString(void *g, const unsigned short *s, int len, void *font, const RectF *layout, void *format,
                           RectF *box, int *fitted, int *lines) {
  static MeasureString measure;
  if (!measure) measure = (MeasureString)real("GdipMeasureString");
  unsigned int state; void *world; float k;
  if (!g || !font || !layout || !box || !enter(g, font, &state, &world, &k))
    return measure(g, s, len, font, layout, format, box, fitted, lines);
  RectF area = scaled(layout, k);
  GpStatus r = measure(g, s, len, world, &area, format, box, fitted, lines);
  *box = scaled(box, 1 / k);
  leave(g, state, world);
  return r;
}

GpStatus GdipDrawImage(void *g, void *image, float x, float y) {
  int pageUnit; unsigned int width, height; float pageScale, dpiX, dpiY;
  if (!g || !image || GdipGetPageUnit(g, &pageUnit) || inches(pageUnit) == 0 || GdipGetImageWidth(image, &width) ||
      GdipGetImageHeight(image, &height) || GdipGetImageHorizontalResolution(image, &dpiX) ||
      GdipGetImageVerticalResolution(image, &dpiY) || dpiX <= 0 || dpiY <= 0) {
    static GpStatus (*draw)(void *, void *, float, float);
    if (!draw) draw = (GpStatus (*)(void *, void *, float, float))real("GdipDrawImage");
    return draw(g, image, x, y);
  }
  GdipGetPageScale(g, &pageScale);
  float page = inches(pageUnit) * pageScale;
  return GdipDrawImageRect(g, image, x, y, width / dpiX / page, height / dpiY / page);
}

GpStatus GdipDrawImageI(void *g, void *image, int x, int y) {
  return GdipDrawImage(g, image, x, y);
}
