-- Part of the SQL Server stand-in: PostgreSQL helpers for the T-SQL built-ins the Deposit SQL uses.
-- Idempotent; the helpers live in schema public, schema dbo is for the project's own functions (db/schema.sql).
CREATE SCHEMA IF NOT EXISTS dbo;

-- ISNULL(a, b)
CREATE OR REPLACE FUNCTION public.isnull(anycompatible, anycompatible) RETURNS anycompatible
    LANGUAGE sql IMMUTABLE AS 'SELECT COALESCE($1, $2)';

-- DAY(x)
CREATE OR REPLACE FUNCTION public.day(timestamp) RETURNS integer
    LANGUAGE sql IMMUTABLE STRICT AS 'SELECT EXTRACT(DAY FROM $1)::integer';
CREATE OR REPLACE FUNCTION public.day(date) RETURNS integer
    LANGUAGE sql IMMUTABLE STRICT AS 'SELECT EXTRACT(DAY FROM $1)::integer';

-- DATEADD('day' | 'month' | 'year' | ..., n, x)
CREATE OR REPLACE FUNCTION public.dateadd(text, integer, timestamp) RETURNS timestamp
    LANGUAGE sql IMMUTABLE STRICT AS $$
    SELECT $3 + $2 * CASE lower($1)
        WHEN 'dd' THEN interval '1 day' WHEN 'd' THEN interval '1 day'
        WHEN 'mm' THEN interval '1 month' WHEN 'm' THEN interval '1 month'
        WHEN 'yy' THEN interval '1 year' WHEN 'yyyy' THEN interval '1 year'
        ELSE ('1 ' || lower($1))::interval END
$$;

-- string concatenation with + (T-SQL: NULL + 'x' is NULL, as with ||)
CREATE OR REPLACE FUNCTION public.tsql_concat(text, text) RETURNS text
    LANGUAGE sql IMMUTABLE AS 'SELECT $1 || $2';
DROP OPERATOR IF EXISTS public.+ (text, text);
CREATE OPERATOR public.+ (LEFTARG = text, RIGHTARG = text, FUNCTION = public.tsql_concat);
