/* Stand-in for the native TNM8 staging library (libTNM8.so), which can't be had here.
   It exports the functions that TNM8_Stage calls, over its own small data set of
   "tnm" and "eod" schemas; it is not the real AJCC or SEER data. Error numbers are
   those of ErrorCode in src/TNM8_Staging/TNM8_Error.cs. */
#include <ctype.h>
#include <string.h>

enum { OK = 0, INVALID_ALGORITHM = 4, INVALID_INDEX = 5, INVALID_SITE = 7, INVALID_HIST = 8,
       INVALID_BEHAVIOR = 9, INVALID_DISCRIMINATOR1 = 12, INVALID_SCHEMA_INDEX = 14,
       INVALID_TABLE_INDEX = 15, NOT_APPLICABLE = 16, BEHAVIOR_REQUIRED = 18, DISCRIMINATOR1_REQUIRED = 20 };

typedef struct { const char *title; int item, desc; } Col;
typedef struct {
    const char *id, *title, *def; int item, primary, ssdi;
    const char *notes[3]; Col cols[3]; const char *rows[6][2];
} Table;
typedef struct {
    const char *id, *title, *chapter, *site[2], *hist[2], *disc;
    int ssdis[5], required[6]; const Table *tables[3];
} Schema;

#define COUNT(n, a, more) for (n = 0; n < (int)(sizeof(a) / sizeof((a)[0])) && (more); n++)

static const Table er = { "er", "Estrogen Receptor Summary", "9", 3827, 0, 1,
    { "Record the summary of the ER assay." },
    { { "Code", 3827, 0 }, { "Description", -1, 1 } },
    { { "0", "Negative" }, { "1", "Positive" }, { "9", "Not documented" } } };
static const Table er_percent = { "er_percent_positive", "Estrogen Receptor Percent Positive", "XX9", 3826, 0, 1,
    { "Record the percentage of cells positive for ER.", "Use code XX9 when not documented." },
    { { "Code", 3826, 0 }, { "Description", -1, 1 } },
    { { "000-100", "Percent positive" }, { "R10", "Range 1-10 percent" }, { "XX9", "Not documented" } } };
static const Table grade = { "grade_clin", "Grade Clinical", "9", 3843, 0, 1,
    { "Record the highest grade before treatment." },
    { { "Grade", 3843, 0 }, { "Description", -1, 1 } },
    { { "1", "G1: Well differentiated" }, { "2", "G2: Moderately differentiated" },
      { "3", "G3: Poorly differentiated" }, { "9", "Grade cannot be assessed" } } };
static const Table gleason = { "gleason_score_clin", "Gleason Score Clinical", "X9", 3840, 0, 1,
    { "Record the clinical Gleason score." },
    { { "Code", 3840, 0 }, { "Description", -1, 1 } },
    { { "02-10", "Gleason score" }, { "X7", "No needle core biopsy" }, { "X9", "Not documented" } } };
static const Table tumor = { "extension", "EOD Primary Tumor", "999", 772, 0, 0,
    { 0 },
    { { "Code", 772, 0 }, { "Description", -1, 1 } },
    { { "000", "In situ" }, { "100", "Confined to the organ" }, { "700", "Further extension" },
      { "999", "Unknown" } } };

static const Schema tnm[] = {
    { "breast", "Breast", "48", { "C500", "C509" }, { "8000", "8576" }, 0,
      { 3827, 3915, 3855, 3826 }, { 1001, 1002, 1003, 3843, 3827 }, { &er, &er_percent } },
    { "esophagus", "Esophagus and Esophagogastric Junction", "16", { "C160", "C160" }, { "8000", "8999" }, "1",
      { 3829, 3843 }, { 1001, 1002, 1003, 3843 }, { &grade } },
    { "stomach", "Stomach", "17", { "C160", "C169" }, { "8000", "8999" }, "2",
      { 3843 }, { 1001, 1002, 1003 }, { &grade } },
};
static const Schema eod[] = {
    { "breast", "Breast", "48", { "C500", "C509" }, { "8000", "8576" }, 0,
      { 3827, 3826 }, { 0 }, { &er, &er_percent } },
    { "prostate", "Prostate", "58", { "C619", "C619" }, { "8000", "8589" }, 0,
      { 3920, 3840 }, { 0 }, { &tumor, &gleason } },
    { "lung", "Lung", "36", { "C340", "C349" }, { "8000", "9999" }, 0,
      { 3929, 3937 }, { 0 }, { &tumor } },
};

static const Schema *list(const char *alg, int *n)
{
    if (alg && strcmp(alg, "tnm") == 0) { *n = sizeof tnm / sizeof tnm[0]; return tnm; }
    if (alg && strcmp(alg, "eod") == 0) { *n = sizeof eod / sizeof eod[0]; return eod; }
    *n = 0;
    return 0;
}

static const Schema *schema(const char *alg, int i, int *ec)
{
    int n;
    const Schema *s = list(alg, &n);
    *ec = !s ? INVALID_ALGORITHM : i < 0 || i >= n ? INVALID_SCHEMA_INDEX : OK;
    return *ec ? 0 : s + i;
}

static int ntables(const Schema *s) { int n; COUNT(n, s->tables, s->tables[n]); return n; }
static int nrows(const Table *t) { int n; COUNT(n, t->rows, t->rows[n][0]); return n; }
static int ncols(const Table *t) { int n; COUNT(n, t->cols, t->cols[n].title); return n; }
static int nnotes(const Table *t) { int n; COUNT(n, t->notes, t->notes[n]); return n; }
static int nssdis(const Schema *s) { int n; COUNT(n, s->ssdis, s->ssdis[n]); return n; }
static int nrequired(const Schema *s) { int n; COUNT(n, s->required, s->required[n]); return n; }

static const Table *table(const char *alg, int i, int j, int *ec)
{
    const Schema *s = schema(alg, i, ec);
    if (s && (j < 0 || j >= ntables(s)))
        *ec = INVALID_TABLE_INDEX;
    return *ec ? 0 : s->tables[j];
}

static int in(int k, int n, int *ec)
{
    if (k >= 0 && k < n)
        return 1;
    *ec = INVALID_INDEX;
    return 0;
}

static int digits(const char *s, int n)
{
    int k;
    for (k = 0; k < n; k++)
        if (!isdigit((unsigned char)s[k]))
            return 0;
    return s[n] == 0;
}

const char *TNM_GetVersion(void) { return "TNM8 stand-in 0.1"; }
const char *TNM_GetAJCCVersion(void) { return "AJCC 8 (TNM8 stand-in data)"; }
const char *TNM_GetSEERVersion(void) { return "SEER EOD (TNM8 stand-in data)"; }

int TNM_NumSchemas(const char *alg)
{
    int n;
    list(alg, &n);
    return n;
}

const char *TNM_CalculateSchemaID(const char *alg, const char *site, const char *hist, const char *behavior,
                                  const char *sex, const char *age, const char *disc1, const char *disc2, int *ec)
{
    int n, k, found = 0;
    const Schema *s = list(alg, &n), *pick = 0;
    (void)sex; (void)age; (void)disc2;
    if (!s) { *ec = INVALID_ALGORITHM; return 0; }
    if (!site || site[0] != 'C' || !digits(site + 1, 3)) { *ec = INVALID_SITE; return 0; }
    if (!hist || !digits(hist, 4)) { *ec = INVALID_HIST; return 0; }
    if (!behavior || !*behavior) { *ec = BEHAVIOR_REQUIRED; return 0; }
    if (strlen(behavior) != 1 || behavior[0] < '0' || behavior[0] > '3') { *ec = INVALID_BEHAVIOR; return 0; }
    for (k = 0; k < n; k++) {
        if (strcmp(site, s[k].site[0]) < 0 || strcmp(site, s[k].site[1]) > 0 ||
            strcmp(hist, s[k].hist[0]) < 0 || strcmp(hist, s[k].hist[1]) > 0)
            continue;
        found++;
        if (found == 1 || (disc1 && s[k].disc && strcmp(disc1, s[k].disc) == 0))
            pick = s + k;
    }
    if (found > 1) {
        if (!disc1 || !*disc1) { *ec = DISCRIMINATOR1_REQUIRED; return 0; }
        if (!pick->disc || strcmp(disc1, pick->disc) != 0) { *ec = INVALID_DISCRIMINATOR1; return 0; }
    }
    *ec = found ? OK : NOT_APPLICABLE;
    return found ? pick->id : 0;
}

const char *TNM_GetSchemaID(const char *alg, int i, int *ec) { const Schema *s = schema(alg, i, ec); return s ? s->id : 0; }
const char *TNM_GetSchemaTitle(const char *alg, int i, int *ec) { const Schema *s = schema(alg, i, ec); return s ? s->title : 0; }
const char *TNM_GetSchemaChapterNumber(const char *alg, int i, int *ec) { const Schema *s = schema(alg, i, ec); return s ? s->chapter : 0; }
int TNM_GetNumSSDIs(const char *alg, int i, int *ec) { const Schema *s = schema(alg, i, ec); return s ? nssdis(s) : -1; }
int TNM_GetSSDI(const char *alg, int i, int j, int *ec)
{
    const Schema *s = schema(alg, i, ec);
    return s && in(j, nssdis(s), ec) ? s->ssdis[j] : -1;
}
int TNM_GetNumRequiredDataItemsForTNMStaging(const char *alg, int i, int *ec)
{
    const Schema *s = schema(alg, i, ec);
    return s ? nrequired(s) : -1;
}
int TNM_GetRequiredDataItemForTNMStaging(const char *alg, int i, int j, int *ec)
{
    const Schema *s = schema(alg, i, ec);
    return s && in(j, nrequired(s), ec) ? s->required[j] : -1;
}
int TNM_GetNumSchemaTables(const char *alg, int i, int *ec) { const Schema *s = schema(alg, i, ec); return s ? ntables(s) : -1; }

const char *TNM_GetTableID(const char *alg, int i, int j, int *ec) { const Table *t = table(alg, i, j, ec); return t ? t->id : 0; }
const char *TNM_GetTableTitle(const char *alg, int i, int j, int *ec) { const Table *t = table(alg, i, j, ec); return t ? t->title : 0; }
const char *TNM_GetTableDefaultValue(const char *alg, int i, int j, int *ec) { const Table *t = table(alg, i, j, ec); return t ? t->def : 0; }
int TNM_GetTableDataItem(const char *alg, int i, int j, int *ec) { const Table *t = table(alg, i, j, ec); return t ? t->item : -1; }
int TNM_GetTablePrimaryColumn(const char *alg, int i, int j, int *ec) { const Table *t = table(alg, i, j, ec); return t ? t->primary : -1; }
int TNM_TableIsSSDI(const char *alg, int i, int j, int *ec) { const Table *t = table(alg, i, j, ec); return t ? t->ssdi : -1; }
int TNM_NumTableNotes(const char *alg, int i, int j, int *ec) { const Table *t = table(alg, i, j, ec); return t ? nnotes(t) : -1; }
int TNM_NumTableRows(const char *alg, int i, int j, int *ec) { const Table *t = table(alg, i, j, ec); return t ? nrows(t) : -1; }
int TNM_NumTableColumns(const char *alg, int i, int j, int *ec) { const Table *t = table(alg, i, j, ec); return t ? ncols(t) : -1; }

int TNM_TableHasRanges(const char *alg, int i, int j, int *ec)
{
    const Table *t = table(alg, i, j, ec);
    int k;
    if (!t)
        return -1;
    for (k = 0; k < nrows(t); k++) {
        const char *code = t->rows[k][t->primary], *dash = code ? strchr(code, '-') : 0;
        if (dash && dash > code && dash[1])
            return 1;
    }
    return 0;
}

const char *TNM_GetTableNote(const char *alg, int i, int j, int k, int *ec)
{
    const Table *t = table(alg, i, j, ec);
    return t && in(k, nnotes(t), ec) ? t->notes[k] : 0;
}
const char *TNM_GetTableColumnTitle(const char *alg, int i, int j, int k, int *ec)
{
    const Table *t = table(alg, i, j, ec);
    return t && in(k, ncols(t), ec) ? t->cols[k].title : 0;
}
int TNM_IsTableColumnDescription(const char *alg, int i, int j, int k, int *ec)
{
    const Table *t = table(alg, i, j, ec);
    return t && in(k, ncols(t), ec) ? t->cols[k].desc : -1;
}
int TNM_GetTableColumnDataItem(const char *alg, int i, int j, int k, int *ec)
{
    const Table *t = table(alg, i, j, ec);
    return t && in(k, ncols(t), ec) ? t->cols[k].item : -1;
}
const char *TNM_GetTableCode(const char *alg, int i, int j, int k, int l, int *ec)
{
    const Table *t = table(alg, i, j, ec);
    return t && in(k, nrows(t), ec) && in(l, ncols(t), ec) ? t->rows[k][l] : 0;
}
